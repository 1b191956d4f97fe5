// Stand-in for the Unity engine: 2D physics as data plus point queries (Collider2D, BoxCollider2D, Rigidbody2D, Physics2D); there is no simulation.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		[SerializeField] bool m_IsTrigger;

		public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

		public virtual bool OverlapPoint(Vector2 point) => false;
	}

	/// <summary>The box fits the object's sprite (0.5 x 0.5, blank art), else 1 x 1; the world box follows the object's scale.</summary>
	public class BoxCollider2D : Collider2D
	{
		Vector2 size => GetComponent<SpriteRenderer>()?.sprite ? new Vector2(0.5f, 0.5f) : Vector2.one;

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 center = transform.position, scale = transform.lossyScale;
			Vector2 half = size * 0.5f;
			return Math.Abs(point.x - center.x) <= Math.Abs(half.x * scale.x) && Math.Abs(point.y - center.y) <= Math.Abs(half.y * scale.y);
		}
	}

	/// <summary>Keeps its settings; nothing moves it.</summary>
	[DisallowMultipleComponent]
	public sealed class Rigidbody2D : Component
	{
		[SerializeField] float m_GravityScale = 1f;

		public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
	}

	public static class Physics2D
	{
		/// <summary>The first enabled collider on an active object that contains the point, in creation order.</summary>
		public static Collider2D OverlapPoint(Vector2 point) =>
			Engine.behaviours.OfType<Collider2D>().FirstOrDefault(c => c.m_EnableCalled && !c.m_Destroyed && c.OverlapPoint(point));
	}
}
