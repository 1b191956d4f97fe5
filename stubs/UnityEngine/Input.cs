// Stand-in for the Unity engine: Input (the touch screen as mouse button 0, and the keys, with the Android back key as Escape).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
	}

	/// <summary>
	/// The host's pointer and key events reach the game at the next frame: each frame takes the queued moves
	/// up to and including one press or release, so a press is seen as a Down edge on exactly one frame.
	/// </summary>
	public static class Input
	{
		internal enum EventKind { Move, Down, Up, KeyDown, KeyUp }

		static readonly Queue<(EventKind kind, Vector2 at, KeyCode key)> _queue = new Queue<(EventKind, Vector2, KeyCode)>();
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		static Vector3 _position;

		internal static void Enqueue(EventKind kind, Vector2 at, KeyCode key) { _queue.Enqueue((kind, at, key)); }

		internal static void Clear()
		{
			_queue.Clear();
			_held.Clear();
			_down.Clear();
			_up.Clear();
			_position = Vector3.zero;
		}

		internal static void BeginFrame()
		{
			while (_queue.Count > 0) {
				var (kind, at, key) = _queue.Dequeue();
				if (kind == EventKind.Move || kind == EventKind.Down || kind == EventKind.Up) _position = new Vector3(at.x, at.y, 0f);
				if (kind == EventKind.Move) continue;
				bool press = kind == EventKind.Down || kind == EventKind.KeyDown;
				if (press && _held.Add(key)) _down.Add(key);
				if (!press && _held.Remove(key)) _up.Add(key);
				break;
			}
		}

		internal static void EndFrame()
		{
			_down.Clear();
			_up.Clear();
		}

		public static Vector3 mousePosition => _position;

		public static bool GetMouseButton(int button) => _held.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => _down.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => _up.Contains(KeyCode.Mouse0 + button);

		public static bool GetKey(KeyCode key) => _held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
		public static bool anyKey => _held.Count > 0;
		public static bool anyKeyDown => _down.Count > 0;
	}
}
