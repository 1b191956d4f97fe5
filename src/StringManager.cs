/*
 * Looks up localized strings from a master table. The Instance accessor, on first use, creates a
 * persistent GameObject carrying this component, loads the table and sets the language. get then
 * picks the column for the current language, falling back to English for unknown codes, and
 * expands the <br>, <comma> and [pN] placeholders.
 */
using UnityEngine;

public class StringManager : MonoBehaviour {
	private static StringMasterTable _stringMasterTable;
	private static StringManager _instance;
	private static string _lang = "ja";

	public static StringManager Instance
	{
		get {
			if( _instance == null ) {
				GameObject obj = new GameObject( "StringManager" );
				_instance = obj.AddComponent< StringManager >();
				DontDestroyOnLoad( _instance.gameObject );
				_stringMasterTable = new StringMasterTable();
				_stringMasterTable.Load();

				_setLang();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Placeholders are filled by position: replace_args[0] replaces every [p1], replace_args[1]
	/// every [p2], and so on. For example, "[p1] of [p2]" with {"3","5"} gives "3 of 5". A null
	/// language column yields an empty string.
	/// </summary>
	public string get( string key, string[] replace_args)
	{
		StringMaster stringMaster = _stringMasterTable.get( key );
		string result = _getStrByLang( stringMaster );

		if( result == null ) {
			return string.Empty;
		}

		// replace <br> -> \n
		result = result.Replace("<br>", "\n");

		// replace <comma> -> ,
		result = result.Replace("<comma>", ",");

		// replace [p1],[p2]...
		if( replace_args != null && replace_args.Length > 0 ) {
			for( int i = 0; i < replace_args.Length; i++ ) {
				string tag = "[p"+( i + 1 ).ToString() + "]";
				result = result.Replace( tag, replace_args[ i ] );
			}
		}

		return result;
	}

	/// <summary>
	/// A single argument is wrapped as a one-element array, and null means no substitution.
	/// </summary>
	public string get( string key, string replace_arg = null)
	{
		string[] replace_args = null;

		if( replace_arg != null ) {
			replace_args = new string[]{ replace_arg };
		}
		return get( key, replace_args );
	}

	private string _getStrByLang( StringMaster stringMaster )
	{
		if (_lang != null) {
			switch (_lang) {
			case "ja":
				{
					// Japanese: Japan
					return stringMaster.ja;
				}
			case "de":
				{
					// Deutsch: Germany
					return stringMaster.de;
				}
			case "kr":
				{
					// Korean: Korea
					return stringMaster.kr;
				}
			case "zh_Hans":
				{
					// Chinese: P.R.C
					return stringMaster.zh_Hans;
				}
			case "zh_Hant":
				{
					// Chinese: Taiwan
					return stringMaster.zh_Hant;
				}
			case "en":
				{
					// English: United-States
					return stringMaster.en;
				}
			}
		}

		// default
		return stringMaster.en;

	}

	private static void _setLang()
	{
		_lang = GameUtil.getLang();
	}

}
