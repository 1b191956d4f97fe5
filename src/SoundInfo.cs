/*
 * Pairs a BGM definition with an audio clip renamed to its key.
 */
using UnityEngine;

[System.Serializable]
public class SoundInfo {
	public BgmDefine define;
	public AudioClip clip;
	public SoundInfo (BgmDefine define, AudioClip clip)
	{
		this.define = define;
		this.clip = clip;
		this.clip.name = define.key;
	}
}
