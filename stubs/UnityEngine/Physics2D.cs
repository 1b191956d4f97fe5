// Stand-in for the Unity engine: 2D physics as data plus point queries (Collider2D, BoxCollider2D, Rigidbody2D, Physics2D); there is no simulation.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		[SerializeField] bool m_IsTrigger;
		[SerializeField] Vector2 m_Offset;

		public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
		public Vector2 offset { get => m_Offset; set => m_Offset = value; }

		public virtual bool OverlapPoint(Vector2 point) => false;
	}

	/// <summary>Unless its size is set, the box fits the object's sprite (0.5 x 0.5 for blank art), else 1 x 1; the world box follows the object's scale.</summary>
	public class BoxCollider2D : Collider2D
	{
		[SerializeField] Vector2 m_Size;
		[SerializeField] bool m_SizeSet;

		public Vector2 size {
			get {
				if (m_SizeSet) return m_Size;
				var sprite = GetComponent<SpriteRenderer>()?.sprite;
				return sprite ? (Vector2)sprite.bounds.size : Vector2.one;
			}
			set { m_Size = value; m_SizeSet = true; }
		}

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 center = transform.TransformPoint(offset), scale = transform.lossyScale;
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
		public const int AllLayers = -1;

		/// <summary>The enabled colliders on active objects that contain the point, in creation order.</summary>
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = AllLayers) =>
			Engine.behaviours.OfType<Collider2D>()
				.Where(c => c.m_EnableCalled && !c.m_Destroyed && (layerMask & (1 << c.m_GameObject.layer)) != 0 && c.OverlapPoint(point))
				.ToArray();

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = AllLayers) => OverlapPointAll(point, layerMask).FirstOrDefault();
	}
}
