// Stand-in for the Unity engine: Input (the touch screen as mouse button 0, and the keys, with the Android back key as Escape).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, Mouse0 = 323 }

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

		public static bool GetMouseButtonDown(int button) => _down.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => _up.Contains(KeyCode.Mouse0 + button);

		public static bool GetKey(KeyCode key) => _held.Contains(key);
	}
}
