// Stand-in for the Unity engine: audio (AudioClip, AudioSource, AudioListener); the speaker prints what it plays through Host.Print.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>A blank clip (missing sound) of no length.</summary>
		public AudioClip(string name) { m_Name = name; }
	}

	/// <summary>
	/// Prints "[bgm] play NAME (loop, vol V)" for a looping source and "[sound] play NAME" (with "(vol V)" below
	/// full volume) for a one-shot or a non-looping source; "[bgm] stop NAME" when a playing loop stops.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_PlayOnAwake = true;
		[NonSerialized] bool m_Playing;

		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

		internal override void EngineEnable()
		{
			if (m_PlayOnAwake && m_Clip) Play();
		}

		public void Play()
		{
			if (!m_Clip) return;
			m_Playing = true;
			Engine.Print((m_Loop ? "[bgm] play " : "[sound] play ") + m_Clip.name + _details(m_Volume, m_Loop));
		}

		public void Stop()
		{
			if (m_Playing && m_Loop && m_Clip) Engine.Print("[bgm] stop " + m_Clip.name);
			m_Playing = false;
		}

		/// <summary>Plays over whatever this source is playing, at volumeScale times the source's volume.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (!clip) return;
			Engine.Print("[sound] play " + clip.name + _details(Mathf.Clamp01(volumeScale * m_Volume), false));
		}

		string _details(float volume, bool loop)
		{
			var parts = new List<string>();
			if (loop) parts.Add("loop");
			if (loop || volume < 1f) parts.Add("vol " + volume.ToString("0.##", CultureInfo.InvariantCulture));
			return parts.Count == 0 ? string.Empty : " (" + string.Join(", ", parts) + ")";
		}
	}

	[DisallowMultipleComponent]
	public sealed class AudioListener : Behaviour { }
}
