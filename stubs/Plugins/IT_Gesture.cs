// Replacement for the Input.Touches gesture plug-in (IT_Gesture, SwipeInfo, IT_Utility): swipes read from the engine's Input.
using System;
using UnityEngine;

/// <summary>What a finished swipe was: where it started on the screen and which way it went.</summary>
public class SwipeInfo {
	public Vector2 startPoint;   // screen pixels
	public float angle;          // degrees, 0 right, 90 up, 180 left, 270 down (0..360)

	public SwipeInfo(Vector2 startPoint, float angle) {
		this.startPoint = startPoint; this.angle = angle;
	}
}

/// <summary>
/// A behaviour placed in the scene: a press of mouse button 0 that is released after moving at least
/// minSwipeDistance pixels raises onSwipeE.
/// </summary>
public class IT_Gesture : MonoBehaviour {
	public delegate void SwipeHandler(SwipeInfo sw);
	public static event SwipeHandler onSwipeE;

	public float minSwipeDistance = 30f;

	bool pressed;
	Vector2 start;

	static IT_Gesture() {
		// A fresh "process" starts with no listeners.
		Host.Resetting += () => onSwipeE = null;
	}

	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			pressed = true;
			start = ToScreen(Input.mousePosition);
		}
		if (pressed && Input.GetMouseButtonUp(0)) {
			pressed = false;
			Vector2 end = ToScreen(Input.mousePosition);
			float dx = end.x - start.x, dy = end.y - start.y;
			if (Math.Sqrt(dx * dx + dy * dy) < minSwipeDistance) return;
			float angle = (float)(Math.Atan2(dy, dx) * 180.0 / Math.PI);
			if (angle < 0) angle += 360f;
			onSwipeE?.Invoke(new SwipeInfo(start, angle));
		}
	}

	static Vector2 ToScreen(Vector3 p) { return new Vector2(p.x, p.y); }
}

public static class IT_Utility {
	/// <summary>The object whose 2D collider is under a screen point (through the main camera), or null.</summary>
	public static GameObject GetHovered2DObject(Vector2 screenPos) {
		Camera cam = Camera.main;
		if (cam == null) return null;
		Vector3 world = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
		Collider2D hit = Physics2D.OverlapPoint(new Vector2(world.x, world.y));
		return hit != null ? hit.gameObject : null;
	}
}
