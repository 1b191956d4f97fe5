// Stand-in for the Unity engine: the player loop and the host's handle on it (Host), with the engine's object registry and life cycle (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the host program (and tests) use to run the engine: load a scene, step frames, give input.</summary>
	public static class Host
	{
		/// <summary>Output sink for everything the engine and the stand-ins print (Debug.Log, AudioSource, OpenURL, services).</summary>
		public static Action<string> Print = Console.WriteLine;

		static string _dataPath, _servers;

		/// <summary>Application.persistentDataPath.</summary>
		public static string DataPath { get => _dataPath ?? Path.Combine(AppContext.BaseDirectory, "persistent"); set => _dataPath = value; }

		/// <summary>Application.systemLanguage.</summary>
		public static SystemLanguage Language { get; set; } = SystemLanguage.English;

		/// <summary>Where the WWW stand-in finds the game's servers: https://HOST/PATH is the file ServersFolder/HOST/PATH.</summary>
		public static string ServersFolder { get => _servers ?? Path.Combine(AppContext.BaseDirectory, "servers"); set => _servers = value; }

		public static int ScreenWidth = 720, ScreenHeight = 1280;

		public static bool HasQuit { get; private set; }

		internal static event Action Resetting;

		/// <summary>Raised every frame after Update and the coroutines, before LateUpdate, with the frame's deltaTime.</summary>
		internal static event Action<float> FrameTick;

		public static void Seed(int seed) { Random.InitState(seed); }

		/// <summary>A fresh process: no objects, templates or prefabs, time and frame 0, no input, PlayerPrefs re-read on next use.</summary>
		public static void Reset()
		{
			foreach (var root in Engine.roots.ToArray()) {
				foreach (var go in Engine.Subtree(root, false)) {
					go.m_Destroyed = true;
					foreach (var c in go.m_Components) c.m_Destroyed = true;
				}
			}
			Engine.roots.Clear();
			Engine.behaviours.Clear();
			Engine.coroutines.Clear();
			Engine.destroyQueue.Clear();
			Engine.screenshots.Clear();
			Engine.frame = 0;
			Engine.time = 0;
			Engine.loading = false;
			Engine.quitRequested = false;
			Time.timeScale = 1f;
			Application.targetFrameRate = -1;
			QualitySettings.vSyncCount = 1;
			HasQuit = false;
			Input.Clear();
			PlayerPrefs.Drop();
			Resources.Clear();
			Social.Active = new SocialPlatforms.Local();
			Resetting?.Invoke();
		}

		/// <summary>
		/// Destroys the scene objects not marked DontDestroyOnLoad, runs build, then Awake on the active
		/// objects' behaviours in hierarchy order, then OnEnable. Start comes before each one's first Update.
		/// </summary>
		public static void LoadScene(Action build) { Engine.LoadScene(build); }

		/// <summary>A template root outside the scene; what is parented under it is a template too.</summary>
		public static GameObject NewPrefab(string name)
		{
			var go = new GameObject(name);
			go.m_TemplateRoot = true;
			return go;
		}

		/// <summary>Resources.Load(resourcePath) gives this template.</summary>
		public static void RegisterPrefab(string resourcePath, GameObject template) { Resources.s_Prefabs[resourcePath] = template; }

		/// <summary>Frames of 1/60 s: input, Start, Update, coroutines, FrameTick, LateUpdate, destroys.</summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !HasQuit; i++) Engine.Frame();
		}

		public static void Run(float seconds) { Step((int)Math.Ceiling(seconds * 60f - 1e-3f)); }

		public static void PointerDown(Vector2 screen) { Input.Enqueue(Input.EventKind.Down, screen, KeyCode.Mouse0); }
		public static void PointerMove(Vector2 screen) { Input.Enqueue(Input.EventKind.Move, screen, KeyCode.Mouse0); }
		public static void PointerUp(Vector2 screen) { Input.Enqueue(Input.EventKind.Up, screen, KeyCode.Mouse0); }
		public static void KeyDown(KeyCode key) { Input.Enqueue(Input.EventKind.KeyDown, default, key); }
		public static void KeyUp(KeyCode key) { Input.Enqueue(Input.EventKind.KeyUp, default, key); }

		/// <summary>The app goes to the background: OnApplicationPause(true) to every live behaviour, then PlayerPrefs are saved.</summary>
		public static void Pause()
		{
			Engine.Broadcast("OnApplicationPause", true);
			PlayerPrefs.Save();
		}

		public static void Resume() { Engine.Broadcast("OnApplicationPause", false); }

		/// <summary>OnApplicationQuit to every live behaviour, PlayerPrefs saved; no more frames run.</summary>
		public static void Quit()
		{
			if (HasQuit) return;
			Engine.quitRequested = false;
			Engine.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			HasQuit = true;
		}

		internal static void RaiseFrameTick(float dt)
		{
			var tick = FrameTick;
			if (tick == null) return;
			foreach (Action<float> handler in tick.GetInvocationList()) Engine.Guard(() => handler(dt));
		}
	}

	/// <summary>The object registry, the life cycle calls and the coroutine scheduler.</summary>
	internal static class Engine
	{
		internal const float FrameTime = 1f / 60f;
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Root objects in order, the scene's and the templates'.</summary>
		internal static readonly List<GameObject> roots = new List<GameObject>();
		/// <summary>Every behaviour in creation order: the Start, Update and LateUpdate order.</summary>
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
		internal static readonly List<string> screenshots = new List<string>();
		internal static bool loading, quitRequested;
		internal static int frame;
		internal static double time;

		// ---------- output

		internal static void Print(string line) { (Host.Print ?? Console.WriteLine)(line); }

		/// <summary>As the engine's console shows an exception from a script: the frame loop goes on.</summary>
		internal static void Report(Exception e)
		{
			var lines = (e.StackTrace ?? string.Empty).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
			string where = lines.FirstOrDefault(l => !l.StartsWith("at System.", StringComparison.Ordinal)) ?? lines.FirstOrDefault();
			Print("Exception: " + e.GetType().Name + ": " + e.Message + (where == null ? string.Empty : "\n  " + where));
		}

		internal static void Guard(Action action)
		{
			try { action(); } catch (Exception e) { Report(e); }
		}

		// ---------- hierarchy walks

		/// <summary>The object and its descendants, depth first; with activeOnly, inactive objects and what is under them are left out.</summary>
		internal static List<GameObject> Subtree(GameObject go, bool activeOnly)
		{
			var list = new List<GameObject>();
			_walk(go, activeOnly, list);
			return list;
		}

		static void _walk(GameObject go, bool activeOnly, List<GameObject> list)
		{
			if (go.m_Destroyed || (activeOnly && !go.m_ActiveSelf)) return;
			list.Add(go);
			foreach (var child in go.m_Transform.m_Children.ToArray()) _walk(child.m_GameObject, activeOnly, list);
		}

		internal static IEnumerable<GameObject> SceneObjects(bool activeOnly) =>
			roots.ToArray().Where(r => !r.m_TemplateRoot).SelectMany(r => Subtree(r, activeOnly));

		/// <summary>Objects and components of the type: the active scene's, or with all, every one, inactive ones and prefab templates too.</summary>
		internal static IEnumerable<Object> FindObjects(Type type, bool all)
		{
			var objects = all ? roots.ToArray().SelectMany(r => Subtree(r, false)) : SceneObjects(true);
			foreach (var go in objects) {
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.m_Components.ToArray()) {
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
				}
			}
		}

		internal static Object[] ToArray(IEnumerable<Object> objects, Type type)
		{
			var list = objects.ToList();
			var array = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), list.Count);
			for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
			return (Object[])array;
		}

		// ---------- script methods found by name

		sealed class Magic
		{
			internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnGUI;
		}

		static readonly Dictionary<Type, Magic> _magic = new Dictionary<Type, Magic>();
		static readonly Magic _none = new Magic();

		static Magic _methods(Behaviour b)
		{
			if (!(b is MonoBehaviour)) return _none;
			var type = b.GetType();
			if (!_magic.TryGetValue(type, out var m)) {
				m = new Magic {
					Awake = FindMethod(type, "Awake", Type.EmptyTypes),
					OnEnable = FindMethod(type, "OnEnable", Type.EmptyTypes),
					Start = FindMethod(type, "Start", Type.EmptyTypes),
					Update = FindMethod(type, "Update", Type.EmptyTypes),
					LateUpdate = FindMethod(type, "LateUpdate", Type.EmptyTypes),
					OnDisable = FindMethod(type, "OnDisable", Type.EmptyTypes),
					OnGUI = FindMethod(type, "OnGUI", Type.EmptyTypes),
				};
				_magic[type] = m;
			}
			return m;
		}

		/// <summary>The most derived declaration, public or not (a derived private Awake hides the base one).</summary>
		internal static MethodInfo FindMethod(Type type, string name, Type[] args)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				var m = t.GetMethod(name, Flags, null, args, null);
				if (m != null) return m;
			}
			return null;
		}

		static object _call(Behaviour b, MethodInfo method, object[] args = null)
		{
			if (method == null) return null;
			try {
				return method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Report(e);
				return null;
			}
		}

		// ---------- life cycle

		internal static void Added(Component c)
		{
			if (!(c is Behaviour b)) return;
			behaviours.Add(b);
			if (loading || !c.m_GameObject.IsLive) return;
			Awake(b);
			if (b.m_Enabled && !b.m_Destroyed && b.m_GameObject.IsLive) Enable(b);
		}

		internal static void Awake(Behaviour b)
		{
			if (b.m_Awoken) return;
			b.m_Awoken = true;
			Guard(b.EngineAwake);
			_call(b, _methods(b).Awake);
		}

		internal static void Enable(Behaviour b)
		{
			if (b.m_EnableCalled) return;
			b.m_EnableCalled = true;
			Guard(b.EngineEnable);
			_call(b, _methods(b).OnEnable);
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.m_EnableCalled) return;
			b.m_EnableCalled = false;
			Guard(b.EngineDisable);
			_call(b, _methods(b).OnDisable);
		}

		static List<Behaviour> _behaviours(IEnumerable<GameObject> objects) =>
			objects.SelectMany(go => go.m_Components.OfType<Behaviour>()).ToList();

		/// <summary>A subtree became live: Awake where not yet awoken, then OnEnable where enabled.</summary>
		internal static void Activate(GameObject go) { _awakeAndEnable(_behaviours(Subtree(go, true))); }

		static void _awakeAndEnable(List<Behaviour> list)
		{
			foreach (var b in list) {
				if (!b.m_Destroyed && b.m_GameObject.IsLive) Awake(b);
			}
			foreach (var b in list) {
				if (!b.m_Destroyed && b.m_Enabled && b.m_Awoken && b.m_GameObject.IsLive) Enable(b);
			}
		}

		/// <summary>A subtree stopped being live: OnDisable, and its coroutines stop.</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (var b in _behaviours(Subtree(go, false))) {
				if (b.m_EnableCalled && !b.m_GameObject.IsLive) Disable(b);
			}
			StopCoroutines(c => !c.m_Owner.m_GameObject.IsLive);
		}

		internal static void LoadScene(Action build)
		{
			foreach (var go in roots.ToArray()) {
				if (!go.m_TemplateRoot && !go.m_DontDestroy && !go.m_Destroyed) DestroyNow(go);
			}
			loading = true;
			try {
				build?.Invoke();
			} finally {
				loading = false;
			}
			_awakeAndEnable(_behaviours(SceneObjects(true)));
			FlushDestroys();
		}

		/// <summary>OnApplicationPause(bool) or OnApplicationQuit to every live behaviour.</summary>
		internal static void Broadcast(string method, object arg)
		{
			var types = arg == null ? Type.EmptyTypes : new[] { arg.GetType() };
			foreach (var b in behaviours.ToArray()) {
				if (!(b is MonoBehaviour) || b.m_Destroyed || !b.m_Awoken || !b.m_GameObject.IsLive) continue;
				_call(b, FindMethod(b.GetType(), method, types), arg == null ? null : new[] { arg });
			}
		}

		// ---------- destroying

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj is null || obj.m_Destroyed) return;
			if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			if (t <= 0f && obj is GameObject go) go.m_PendingDestroy = true;
			destroyQueue.Add((obj, time + Math.Max(t, 0f)));
		}

		/// <summary>End of frame: the objects due are destroyed, in the order asked.</summary>
		internal static void FlushDestroys()
		{
			for (int i = 0; i < destroyQueue.Count;) {
				var (obj, due) = destroyQueue[i];
				if (due <= time + 1e-6) {
					destroyQueue.RemoveAt(i);
					DestroyNow(obj);
				} else {
					i++;
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.m_Destroyed) return;
			switch (obj) {
				case GameObject go:
					_destroyObject(go);
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not allowed.");
					break;
				case Component c:
					_destroyComponent(c);
					break;
				default:
					obj.m_Destroyed = true;
					break;
			}
		}

		static void _destroyObject(GameObject go)
		{
			var tree = Subtree(go, false);
			var list = _behaviours(tree);
			foreach (var b in list) Disable(b);
			foreach (var g in tree) {
				g.m_Destroyed = true;
				foreach (var c in g.m_Components) c.m_Destroyed = true;
			}
			var parent = go.m_Transform.m_Parent;
			if (parent is null) roots.Remove(go); else parent.m_Children.Remove(go.m_Transform);
			behaviours.RemoveAll(b => b.m_Destroyed);
			StopCoroutines(c => c.m_Owner.m_Destroyed);
		}

		static void _destroyComponent(Component c)
		{
			if (c is Behaviour b) {
				Disable(b);
				behaviours.Remove(b);
			}
			c.m_Destroyed = true;
			c.m_GameObject.m_Components.Remove(c);
			StopCoroutines(co => co.m_Owner.m_Destroyed);
		}

		// ---------- copying

		internal static Object Clone(Object original, (Vector3 position, Quaternion rotation)? place)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? ((Component)original).m_GameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			var root = _cloneTree(source, null, map, pairs);
			foreach (var (from, to) in pairs) Serializer.CopyFields(from, to, map);
			root.m_Name = source.m_Name + "(Clone)";
			var t = root.m_Transform;
			t.m_LocalPosition = place?.position ?? source.m_Transform.position;
			t.m_LocalRotation = place?.rotation ?? source.m_Transform.rotation;
			if (!loading && root.IsLive) Activate(root);
			return map[original];
		}

		static GameObject _cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(source.m_Name);
			if (source.m_Transform is RectTransform) go.AddComponent(typeof(RectTransform));
			go.m_Tag = source.m_Tag;
			go.m_ActiveSelf = source.m_ActiveSelf;
			if (!(parent is null)) {
				roots.Remove(go);
				go.m_Transform.m_Parent = parent;
				parent.m_Children.Add(go.m_Transform);
			}
			map[source] = go;
			map[source.m_Transform] = go.m_Transform;
			pairs.Add((source.m_Transform, go.m_Transform));
			foreach (var c in source.m_Components.ToArray()) {
				if (c is Transform || c.m_Destroyed) continue;
				var copy = (Component)Serializer._new(c.GetType());
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				if (copy is Behaviour b) behaviours.Add(b);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (var child in source.m_Transform.m_Children.ToArray()) {
				if (!child.m_GameObject.m_Destroyed) _cloneTree(child.m_GameObject, go.m_Transform, map, pairs);
			}
			return go;
		}

		// ---------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) {
				Debug.LogError("Coroutine couldn't be started: the routine is null.");
				return null;
			}
			if (owner.m_Destroyed || !owner.m_GameObject.IsLive) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine);
			coroutines.Add(co);
			_advance(co);
			return co;
		}

		internal static void StopCoroutines(Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines.ToArray()) {
				if (!co.m_Done && which(co)) _finish(co, false);
			}
		}

		static void _runCoroutines()
		{
			foreach (var co in coroutines.ToArray()) {
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.IsLive) {
					_finish(co, false);
					continue;
				}
				if (!(co.m_WaitingOn is null) || frame < co.m_ResumeFrame || time + 1e-5 < co.m_ResumeTime) continue;
				if (co.m_WaitWww != null && !co.m_WaitWww.isDone) continue;
				co.m_WaitWww = null;
				co.m_ResumeTime = 0;
				_advance(co);
			}
			coroutines.RemoveAll(c => c.m_Done);
		}

		/// <summary>Runs the coroutine to its next wait; a yielded IEnumerator runs nested, a finished one goes back to its caller.</summary>
		static void _advance(Coroutine co)
		{
			while (!co.m_Done) {
				var top = co.m_Stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Report(e);
					_finish(co, false);
					return;
				}
				if (co.m_Done) return;
				if (!moved) {
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) {
						_finish(co, true);
						return;
					}
					continue;
				}
				switch (top.Current) {
					case Coroutine child:
						if (child.m_Done) continue;
						co.m_WaitingOn = child;
						child.m_Waiters.Add(co);
						return;
					case WaitForSeconds wait:
						co.m_ResumeFrame = frame + 1;
						co.m_ResumeTime = time + wait.m_Seconds;
						return;
					case WWW www:
						co.m_ResumeFrame = frame + 1;
						co.m_WaitWww = www;
						return;
					case IEnumerator nested:
						co.m_Stack.Push(nested);
						continue;
					default:
						co.m_ResumeFrame = frame + 1;
						return;
				}
			}
		}

		/// <summary>A coroutine that ran to its end lets the ones waiting on it go on at once; a stopped one, next frame.</summary>
		static void _finish(Coroutine co, bool completed)
		{
			co.m_Done = true;
			foreach (var waiter in co.m_Waiters.ToArray()) {
				if (waiter.m_Done || !ReferenceEquals(waiter.m_WaitingOn, co)) continue;
				waiter.m_WaitingOn = null;
				if (completed && !waiter.m_Owner.m_Destroyed && waiter.m_Owner.m_GameObject.IsLive) {
					_advance(waiter);
				} else {
					waiter.m_ResumeFrame = frame + 1;
				}
			}
			co.m_Waiters.Clear();
		}

		// ---------- the frame

		internal static void Frame()
		{
			frame++;
			time += Time.deltaTime;
			Input.BeginFrame();

			for (int pass = 0; pass < 8; pass++) {
				bool any = false;
				foreach (var b in behaviours.ToArray()) {
					if (!b.m_EnableCalled || b.m_Started || b.m_Destroyed || _pendingDestroy(b.m_GameObject)) continue;
					b.m_Started = true;
					any = true;
					if (_call(b, _methods(b).Start) is IEnumerator routine) StartCoroutine((MonoBehaviour)b, routine);
				}
				if (!any) break;
			}
			_each(m => m.Update);
			_runCoroutines();
			Host.RaiseFrameTick(Time.deltaTime);
			_each(m => m.LateUpdate);
			_each(m => m.OnGUI);

			foreach (var path in screenshots.ToArray()) Application._writeScreenshot(path);
			screenshots.Clear();
			FlushDestroys();
			Input.EndFrame();
			if (quitRequested) Host.Quit();
		}

		/// <summary>Destroyed at the end of this frame, itself or through a parent: it gets no Start.</summary>
		static bool _pendingDestroy(GameObject go)
		{
			for (var t = go.m_Transform; !(t is null); t = t.m_Parent) {
				if (t.m_GameObject.m_PendingDestroy) return true;
			}
			return false;
		}

		static void _each(Func<Magic, MethodInfo> which)
		{
			foreach (var b in behaviours.ToArray()) {
				if (!b.m_EnableCalled || !b.m_Started || b.m_Destroyed) continue;
				var method = which(_methods(b));
				if (method != null) _call(b, method);
			}
		}
	}
}
