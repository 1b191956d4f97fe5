// Stand-in for the Unity engine: what draws, kept as plain data (Renderer, SpriteRenderer, Camera, Animator, ParticleSystem); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[DisallowMultipleComponent]
	public class Renderer : Component
	{
		[SerializeField] string m_SortingLayerName = "Default";

		public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value ?? "Default"; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
	}

	/// <summary>An orthographic camera centred on its position; screen pixels from (0,0) at the bottom left.</summary>
	[DisallowMultipleComponent]
	public sealed class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] bool m_Orthographic = true;
		[SerializeField] Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

		public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
		public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
		public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }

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

		/// <summary>
		/// This always projects orthographically, even with orthographic off, and ignores the
		/// camera's rotation. Unity uses a perspective projection in that case and applies the
		/// rotation.
		/// </summary>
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
		/// <summary>Times the state's 1 s clip has played, counted from when it started.</summary>
		public float normalizedTime { get; internal set; }
	}

	/// <summary>Every state plays a 1 s clip; normalizedTime counts from when the Animator was enabled.</summary>
	[DisallowMultipleComponent]
	public sealed class Animator : Behaviour
	{
		[NonSerialized] double m_StateStart;
		[NonSerialized] readonly Dictionary<string, int> m_Parameters = new Dictionary<string, int>();

		internal override void EngineEnable() { m_StateStart = Engine.time; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			new AnimatorStateInfo { normalizedTime = (float)(Engine.time - m_StateStart) };

		/// <summary>
		/// Parameters are only stored here, whereas in Unity they drive the controller's
		/// transitions.
		/// </summary>
		public void SetInteger(string name, int value) { m_Parameters[name] = value; }
	}

	public enum ParticleSystemEmissionType { Time }

	/// <summary>Its settings as plain data; no particles are simulated.</summary>
	public sealed class ParticleSystem : Component
	{
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] MinMaxCurve m_Rate = new MinMaxCurve(10f);
		[SerializeField] ParticleSystemEmissionType m_EmissionType;
		[SerializeField] Burst[] m_Bursts = new Burst[0];

		public EmissionModule emission => new EmissionModule(this);

		public struct EmissionModule
		{
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
			public MinMaxCurve rate { get => m_System.m_Rate; set => m_System.m_Rate = value; }
			public ParticleSystemEmissionType type { get => m_System.m_EmissionType; set => m_System.m_EmissionType = value; }
			public void SetBursts(Burst[] bursts) { m_System.m_Bursts = (Burst[])bursts.Clone(); }
		}

		public struct MinMaxCurve
		{
			public float constantMax;

			public MinMaxCurve(float constant) { constantMax = constant; }
		}

		public struct Burst
		{
			public float time;
			public short count;

			public Burst(float time, short count) { this.time = time; this.count = count; }
		}
	}
}
