// Stand-in for the Unity engine: GameObject and its components (Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal string m_Tag = "Untagged";
		[NonSerialized] internal bool m_TemplateRoot;
		[NonSerialized] internal bool m_DontDestroy;
		[NonSerialized] internal bool m_PendingDestroy;

		public GameObject(string name)
		{
			m_Name = name ?? string.Empty;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.roots.Add(this);
		}

		/// <summary>With typeof(RectTransform) among the types the object gets a RectTransform for its Transform.</summary>
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var type in components) AddComponent(type);
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;

		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }

		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy {
			get {
				for (var t = m_Transform; !(t is null); t = t.m_Parent) {
					if (!t.m_GameObject.m_ActiveSelf) return false;
				}
				return true;
			}
		}

		/// <summary>A prefab template, or a part of one: outside the scene.</summary>
		internal bool IsTemplate => m_Transform.root.m_GameObject.m_TemplateRoot;

		/// <summary>In the scene, alive and active in the hierarchy: its behaviours get the engine's calls.</summary>
		internal bool IsLive => !m_Destroyed && activeInHierarchy && !IsTemplate;

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was == activeInHierarchy || m_Destroyed || IsTemplate || Engine.loading) return;
			if (value) {
				Engine.Activate(this);
			} else {
				Engine.Deactivate(this);
			}
		}

		// ---------- components

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_Transform;
			if (type == typeof(RectTransform)) return m_Transform as RectTransform ?? _toRectTransform();
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(rc.m_Type0) is null) AddComponent(rc.m_Type0);
			}
			if (type.IsDefined(typeof(DisallowMultipleComponent), true)) {
				var existing = GetComponent(type);
				if (!(existing is null)) return existing;
			}
			var component = (Component)Serializer._new(type);
			component.m_GameObject = this;
			m_Components.Add(component);
			Engine.Added(component);
			return component;
		}

		/// <summary>The object's Transform becomes a RectTransform with the same place in the hierarchy.</summary>
		Transform _toRectTransform()
		{
			var old = m_Transform;
			var rt = new RectTransform { m_GameObject = this };
			rt.m_LocalPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			rt.m_Children.AddRange(old.m_Children);
			foreach (var child in rt.m_Children) child.m_Parent = rt;
			if (!(old.m_Parent is null)) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			m_Components[m_Components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
			return rt;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_Components) {
				if (c is T t && !c.m_Destroyed) return t;
			}
			return default(T);
		}

		public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);

		/// <summary>Depth first from this object; only active objects unless includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _inChildren(typeof(T), includeInactive).OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => _inChildren(typeof(T), includeInactive).OfType<T>().FirstOrDefault();

		IEnumerable<Component> _inChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (var go in Engine.Subtree(this, !includeInactive)) {
				foreach (var c in go.m_Components.ToArray()) {
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
				}
			}
		}

		// ---------- finding (active scene objects only)

		/// <summary>The first active object whose path ends with the given path ("UICanvas/Tutorial"); a trailing "/" is ignored.</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			var segments = name.Split('/').Where(s => s.Length > 0).ToArray();
			if (segments.Length == 0) return null;
			foreach (var go in Engine.SceneObjects(true)) {
				var t = go.m_Transform;
				int i = segments.Length - 1;
				for (; i >= 0 && !(t is null) && t.m_GameObject.m_Name == segments[i]; i--) t = t.m_Parent;
				if (i < 0) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects(true).Where(go => go.m_Tag == tag).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.m_Transform;

		internal override string _getName() => m_GameObject?.m_Name ?? m_Name;
		internal override void _setName(string value) { if (m_GameObject is null) base._setName(value); else m_GameObject.name = value; }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
	}

	/// <summary>A component that can be enabled: it gets Awake, OnEnable, Start, Update... (MonoBehaviour) while enabled on a live object.</summary>
	public class Behaviour : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		[NonSerialized] internal bool m_Awoken, m_EnableCalled, m_Started;

		public bool enabled {
			get => m_Enabled;
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Destroyed || Engine.loading || !m_Awoken || !m_GameObject.IsLive) return;
				if (value) Engine.Enable(this); else Engine.Disable(this);
			}
		}

		/// <summary>Engine components' own reactions (an Animator starting its clock, an AudioSource playing on awake).</summary>
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs to the first yield now; null, numbers and other values wait a frame, WaitForSeconds waits game time, a Coroutine, an IEnumerator or a WWW runs or waits to its end.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.m_Root == routine && c.m_Owner == this); }
	}
}
