/*
 * Queues dialog requests and shows them one at a time. add pushes a Param onto a stack, and on
 * each Update with no dialog object alive the most recently pushed Param is popped. A copy of the
 * DialogView prefab loaded in Awake is then instantiated, filled in by its DialogUI component and
 * parented under the dialog canvas. Because a stack is used, dialogs waiting together appear
 * newest-first, not in the order they were added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DialogManager : MonoBehaviour
{
	
	//ダイアログのボタン名
	public const string OK = "OK";
	public static string CANCEL = "CANCEL";
	//キャンセルのインデックス
	public static int CANCEL_INDEX = 1;

	public static string UI_CANVAS_NAME = "Canvases/DialogCanvas";

	//ダイアログ
	public class Param
	{
		public string id;
		//ダイアログのタイトル
		public string title;
		//ダイアログのメッセージ
		public string message;
		//ダイアログのボタンの名称
		public string[] buttonNames;
		//キャンセルのインデックス
		public int cancel_index;
		//コールバック
		public Action<string> callback;

	}

	//--------------------------------------------------

	GameObject prefab;
	/// <summary>
	/// Holds the live dialog instance. Once Unity destroys it, it compares equal to null, and
	/// Update then shows the next pending Param.
	/// </summary>
	GameObject ui;


	//タスクの保存先
	private Stack<Param> task = new Stack<Param>();
	
	void Awake () {
		prefab = Resources.Load<GameObject>("Prefab/UIs/DialogView"); 
	}

	void Update () {

		//UIがない状態
		if (ui == null) {
			
			//次のタスクを取得
			Param param = _getCurrentTask();
			if (param != null)
				_doTask(param);
			
		}
		
	}
	
	
	//パラメータクラスの作成
	public static Param createParam(){
		Param param = new Param();
		param.cancel_index = -1;
		//ボタンは１つだけ
		param.buttonNames = new string[]{OK};
		return param;
	}
	
	//ダイアログの表示
	public void add(DialogManager.Param param){
		task.Push(param);
	}
	
	//スタックからタスクを取り出す
	Param _getCurrentTask(){
		if(task.Count == 0)
			return null;
		
		return task.Pop();
	}
	
	//タスクの実行
	void _doTask(Param param){
		ui = (GameObject)GameObject.Instantiate(prefab);
		Transform localTransform = ui.transform;
		
		//ダイアログの表示
		localTransform.GetComponent<DialogUI>().render(param);
		
		//キャンバスにセットして表示
		Transform canvas = GameObject.Find(UI_CANVAS_NAME).transform;
		// Passing false keeps the prefab's local layout relative to the canvas instead of
		// preserving its world position.
		localTransform.SetParent (canvas, false);
		
	}
	
	
}
