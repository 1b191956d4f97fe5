/*
 * Makes the "Hand" sprite follow the mouse. Start finds it and fades it fully transparent, and
 * Update reactivates it and places it every frame.
 */
using DG.Tweening;
using UnityEngine;

public class DisplayHand : MonoBehaviour  {
	public GameObject Prefab;

	private Vector3 clickPosition;

	public GameObject handObj;
	public SpriteRenderer hand;

	void Start(){
		handObj = GameObject.Find ("Hand").gameObject;
		hand = handObj.transform.GetComponent<SpriteRenderer> ();
		hand.DOFade (0, 0);//透過を設定(消す)
	}
	/// <summary>
	/// 更新フレーム
	/// </summary>
	void Update () {
		handObj.SetActive(true);
		//マウスのクリック位置取得
		this.clickPosition = Input.mousePosition;
		// ScreenToWorldPoint treats z as the distance from the camera, so the hand sits 10 units
		// in front of Camera.main.
		clickPosition.z = 10;
		//ワールド座標に変換
		handObj.transform.position = Camera.main.ScreenToWorldPoint (clickPosition);

	}
}
