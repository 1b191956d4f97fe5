/*
 * Removes debug-only rows from the main menu list. Awake caches the menu list canvas, and Start
 * then destroys the adtype, adshow and thunder rows under its scroll view, but only when
 * Define.DEBUG_MODE is off.
 */
using UnityEngine;
using System.Collections.Generic;


public class MainMenuManager : MonoBehaviour
{
	private Transform menuListCanvas;


	//--------------------------------------------------

	void Awake () {

		menuListCanvas = GameObject.Find( "Canvases/MenuListCanvas/" ).gameObject.transform;

	}
	
	// Use this for initialization
	void Start ()
	{

		//テストモード以外ではコレクションは削除
		
		if( !Define.DEBUG_MODE ) removeRow( "adtype" );
		if( !Define.DEBUG_MODE ) removeRow( "adshow" );
		if( !Define.DEBUG_MODE ) removeRow( "thunder" );

	}


	private void removeRow( string obj_name ) {

		GameObject obj = menuListCanvas.FindChild("View/ScrollView/List/"+obj_name).gameObject;

		//行の削除
		Destroy( obj );
	}
	
}
