// Stand-in for the Unity engine (3D Physics module, as the grenades use it): Rigidbody, Collider, Collision, ForceMode.
// The same plain physics as Physics2D (PhysicsWorld.cs) in x and y, in a world of its own; colliders are boxes.
using System;

namespace UnityEngine
{
	public enum ForceMode { Acceleration = 5 }

	public sealed class Rigidbody : Component, IBody
	{
		static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		[NonSerialized] public Vector3 velocity;
		[NonSerialized] Vector3 force;

		/// <summary>Mass 1: a force and an acceleration both change the velocity by force * step.</summary>
		public void AddForce(Vector3 force) { this.force += force; }
		public void AddForce(Vector3 force, ForceMode mode) { this.force += force; }

		Vector3 IBody.Velocity { get { return velocity; } set { velocity = value; } }
		bool IBody.Dynamic { get { return true; } }
		Vector3 IBody.Gravity { get { return gravity; } }
		float IBody.Spin { get { return 0f; } }
		Vector3 IBody.TakeForce() { Vector3 f = force; force = Vector3.zero; return f; }
	}

	public class Collider : Component, IShape
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>Hosting: the box's size in local space (centred on the transform).</summary>
		public Vector3 size = Vector3.one;

		/// <summary>Empty (at the origin) while the collider is disabled or its object inactive or a prefab, as in Unity.</summary>
		public Bounds bounds { get { return enabled && gameObject.activeInHierarchy ? Shape() : new Bounds(Vector3.zero, Vector3.zero); } }

		Bounds Shape()
		{
			Vector3 s = transform.lossyScale;
			return new Bounds(transform.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), size.z * Math.Abs(s.z)));
		}

		bool IShape.On { get { return enabled; } }
		bool IShape.Trigger { get { return isTrigger; } }
		bool IShape.Circle { get { return false; } }
		Bounds IShape.Box { get { return Shape(); } }
		IBody IShape.Body { get { return GetComponentInParent<Rigidbody>(); } }
		float IShape.Bounce { get { return 0f; } }
		int IShape.Layer { get { return gameObject.layer; } }
		object IShape.Describe(Vector2[] points)
		{
			Rigidbody body = GetComponentInParent<Rigidbody>();
			return new Collision { gameObject = body != null ? body.gameObject : gameObject };
		}
	}

	public class Collision
	{
		/// <summary>The other side's rigidbody GameObject, or its collider's when it has none.</summary>
		public GameObject gameObject { get; internal set; }
	}
}
