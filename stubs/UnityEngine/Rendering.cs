// Stand-in for the Unity engine: what draws, kept as plain data (Renderer, SpriteRenderer, Camera, Animator, ParticleSystem); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[DisallowMultipleComponent]
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] int m_SortingOrder;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value ?? "Default"; }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
		public bool isVisible => m_Enabled && !m_Destroyed && m_GameObject.IsLive;
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_FlipX, m_FlipY;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
		public bool flipX { get => m_FlipX; set => m_FlipX = value; }
		public bool flipY { get => m_FlipY; set => m_FlipY = value; }
	}

	/// <summary>An orthographic camera centred on its position; screen pixels from (0,0) at the bottom left.</summary>
	[DisallowMultipleComponent]
	public sealed class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] bool m_Orthographic = true;
		[SerializeField] Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		[SerializeField] float m_Depth;

		public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
		public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
		public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
		public float depth { get => m_Depth; set => m_Depth = value; }
		public float aspect => (float)Screen.width / Screen.height;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		/// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (var b in Engine.behaviours) {
					if (b is Camera c && c.m_EnableCalled && !c.m_Destroyed && c.m_GameObject.m_Tag == "MainCamera") return c;
				}
				return null;
			}
		}

		float _unitsPerPixel => 2f * m_OrthographicSize / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(
				eye.x + (position.x - Screen.width / 2f) * _unitsPerPixel,
				eye.y + (position.y - Screen.height / 2f) * _unitsPerPixel,
				eye.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(
				Screen.width / 2f + (position.x - eye.x) / _unitsPerPixel,
				Screen.height / 2f + (position.y - eye.y) / _unitsPerPixel,
				position.z - eye.z);
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;

		/// <summary>Times the state's 1 s clip has played, counted from when it started.</summary>
		public float normalizedTime { get; internal set; }
		public float length => 1f;
		public bool IsName(string name) => m_Name == name;
	}

	/// <summary>Every state plays a 1 s clip; normalizedTime counts from when the Animator was enabled or Play was called.</summary>
	[DisallowMultipleComponent]
	public sealed class Animator : Behaviour
	{
		[SerializeField] float m_Speed = 1f;
		[NonSerialized] double m_StateStart;
		[NonSerialized] string m_State = string.Empty;
		[NonSerialized] readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

		public float speed { get => m_Speed; set => m_Speed = value; }

		internal override void EngineEnable() { m_StateStart = Engine.time; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			new AnimatorStateInfo { m_Name = m_State, normalizedTime = (float)((Engine.time - m_StateStart) * m_Speed) };

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_State = stateName;
			m_StateStart = Engine.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public void SetTrigger(string name) { m_Parameters[name] = true; }
		public void SetInteger(string name, int value) { m_Parameters[name] = value; }
		public int GetInteger(string name) => m_Parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
	}

	public enum ParticleSystemEmissionType { Time, Distance }

	/// <summary>Its settings as plain data; no particles are simulated.</summary>
	public sealed class ParticleSystem : Component
	{
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] MinMaxCurve m_Rate = new MinMaxCurve(10f);
		[SerializeField] ParticleSystemEmissionType m_EmissionType;
		[SerializeField] Burst[] m_Bursts = new Burst[0];
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] bool m_PlayOnAwake = true;
		[NonSerialized] bool m_Stopped;

		public EmissionModule emission => new EmissionModule(this);
		public Color startColor { get => m_StartColor; set => m_StartColor = value; }
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
		public bool isPlaying => m_PlayOnAwake && !m_Stopped;

		public void Play() { m_PlayOnAwake = true; m_Stopped = false; }
		public void Stop() { m_Stopped = true; }

		public struct EmissionModule
		{
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
			public MinMaxCurve rate { get => m_System.m_Rate; set => m_System.m_Rate = value; }
			public MinMaxCurve rateOverTime { get => m_System.m_Rate; set => m_System.m_Rate = value; }
			public ParticleSystemEmissionType type { get => m_System.m_EmissionType; set => m_System.m_EmissionType = value; }
			public int burstCount => m_System.m_Bursts.Length;
			public void SetBursts(Burst[] bursts) { m_System.m_Bursts = (Burst[])bursts.Clone(); }
			public void SetBursts(Burst[] bursts, int size) { m_System.m_Bursts = bursts[..Math.Min(size, bursts.Length)]; }
			public int GetBursts(Burst[] bursts)
			{
				int n = Math.Min(bursts.Length, m_System.m_Bursts.Length);
				Array.Copy(m_System.m_Bursts, bursts, n);
				return n;
			}
		}

		public struct MinMaxCurve
		{
			public float constantMin, constantMax;

			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
			public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }

			public float constant { get => constantMax; set => constantMin = constantMax = value; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public struct Burst
		{
			public float time;
			public short minCount, maxCount;

			public Burst(float time, short count) { this.time = time; minCount = maxCount = count; }
			public Burst(float time, short minCount, short maxCount) { this.time = time; this.minCount = minCount; this.maxCount = maxCount; }
		}
	}
}
