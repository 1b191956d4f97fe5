/*
 * On Start, sets the attached Text from StringManager using string_key and replace_args.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextStringReplacer : MonoBehaviour {
	public string string_key;
	public string[] replace_args;

	void Start () {
		Text text = GetComponent<Text>();
		if (text != null) {
			text.text = StringManager.Instance.get( string_key, replace_args );
		}
	}
}
