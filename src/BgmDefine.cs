using UnityEngine;

[System.Serializable]
public class BgmDefine {
	public string key;
	public float startTime = 0;
	public float loopTime = 0;
	public float endTime;
}
