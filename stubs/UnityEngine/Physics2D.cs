// Stand-in for the Unity engine (Physics2D module): Rigidbody2D, Collider2D, BoxCollider2D, CircleCollider2D, Physics2D,
// Collision2D, ContactPoint2D, RaycastHit2D, PhysicsMaterial2D, ForceMode2D. Plain axis-aligned physics (PhysicsWorld.cs):
// bodies move by velocity and gravity, stop at solid colliders, and trigger/collision messages are sent per pair; a box's
// bounds are those of the box turned with its object about z.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
		public float friction = 0.4f;
	}

	public sealed class Rigidbody2D : Component, IBody
	{
		public float gravityScale = 1f;
		public bool isKinematic;
		[NonSerialized] public Vector2 velocity;
		/// <summary>Degrees per second about z.</summary>
		[NonSerialized] public float angularVelocity;
		[NonSerialized] Vector2 force;

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (mode == ForceMode2D.Impulse) { if (!isKinematic) velocity += force; }
			else this.force += force;
		}

		Vector3 IBody.Velocity { get { return velocity; } set { velocity = value; } }
		bool IBody.Dynamic { get { return !isKinematic; } }
		Vector3 IBody.Gravity { get { return Physics2D.gravity * gravityScale; } }
		float IBody.Spin { get { return angularVelocity; } }
		Vector3 IBody.TakeForce() { Vector2 f = force; force = Vector2.zero; return f; }
	}

	public abstract class Collider2D : Behaviour, IShape
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;

		internal abstract Vector2 HalfSize(Vector3 scale);

		/// <summary>Empty (at the origin) while the collider is disabled or its object inactive or a prefab, as in Unity.</summary>
		public Bounds bounds { get { return enabled && gameObject.activeInHierarchy ? Shape() : new Bounds(Vector3.zero, Vector3.zero); } }

		Bounds Shape()
		{
			Vector3 s = transform.lossyScale;
			Vector2 h = HalfSize(new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.TransformPoint(offset), new Vector3(h.x * 2f, h.y * 2f, 0f));
		}

		bool IShape.On { get { return enabled; } }
		bool IShape.Trigger { get { return isTrigger; } }
		bool IShape.Circle { get { return this is CircleCollider2D; } }
		Bounds IShape.Box { get { return Shape(); } }
		IBody IShape.Body { get { return GetComponentInParent<Rigidbody2D>(); } }
		float IShape.Bounce { get { return sharedMaterial == null ? 0f : sharedMaterial.bounciness; } }
		int IShape.Layer { get { return gameObject.layer; } }
		object IShape.Describe(Vector2[] points)
		{
			Rigidbody2D body = GetComponentInParent<Rigidbody2D>();
			return new Collision2D
			{
				collider = this,
				gameObject = body != null ? body.gameObject : gameObject,
				contacts = points.Select(p => new ContactPoint2D { point = p }).ToArray(),
			};
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		/// <summary>The half size of the bounds of the box turned with its object about z (a quarter turn swaps width and height).</summary>
		internal override Vector2 HalfSize(Vector3 scale)
		{
			Vector3 x = transform.rotation * Vector3.right, y = transform.rotation * new Vector3(0f, 1f, 0f);
			float w = size.x * scale.x * 0.5f, h = size.y * scale.y * 0.5f;
			return new Vector2(Math.Abs(x.x) * w + Math.Abs(y.x) * h, Math.Abs(x.y) * w + Math.Abs(y.y) * h);
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		/// <summary>Hosting: the circle's radius (the scripts never read it).</summary>
		public float radius = 0.5f;
		internal override Vector2 HalfSize(Vector3 scale) { float r = radius * Math.Max(scale.x, scale.y); return new Vector2(r, r); }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		/// <summary>The other side's rigidbody GameObject, or its collider's when it has none.</summary>
		public GameObject gameObject { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		internal float fraction;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		static readonly Vector2 defaultGravity = new Vector2(0f, -9.81f);
		public static Vector2 gravity = defaultGravity;
		static readonly HashSet<Pair> ignoredPairs = new HashSet<Pair>();
		static readonly HashSet<int> ignoredLayers = new HashSet<int>();
		internal const int IgnoreRaycastLayer = 2;

		internal static void Reset() { gravity = defaultGravity; ignoredPairs.Clear(); ignoredLayers.Clear(); }

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
		{
			if (collider1 == null) throw new ArgumentNullException("collider1");
			if (collider2 == null) throw new ArgumentNullException("collider2");
			if (ignore) ignoredPairs.Add(new Pair(collider1, collider2)); else ignoredPairs.Remove(new Pair(collider1, collider2));
		}

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int key = LayerKey(layer1, layer2);
			if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
		}
		static int LayerKey(int a, int b) { return Math.Min(a, b) * 32 + Math.Max(a, b); }

		internal static bool Ignored(IShape a, IShape b)
		{
			return ignoredLayers.Contains(LayerKey(a.Layer, b.Layer)) || ignoredPairs.Contains(new Pair(a, b));
		}
		internal static void ForgetDestroyed() { ignoredPairs.RemoveWhere(p => ((Object)p.a).destroyed || ((Object)p.b).destroyed); }

		/// <summary>Every collider (triggers too) the segment meets, nearest first; one it starts inside is met at its start.</summary>
		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (PhysicsWorld.Item item in PhysicsWorld.Flat.Gather())
			{
				if (item.shape.Layer == IgnoreRaycastLayer) continue;
				float f = PhysicsWorld.Enter(item, start, end);
				if (f >= 0f) hits.Add(new RaycastHit2D { collider = (Collider2D)item.shape, fraction = f });
			}
			return hits.OrderBy(h => h.fraction).ToArray();
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return LinecastAll(start, end).FirstOrDefault(); }
	}
}
