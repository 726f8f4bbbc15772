// Stand-in for the Unity engine's physics simulation (Box2D and PhysX behind Physics2D and Physics), not Unity API:
// at each fixed step bodies take gravity and forces, move by their velocity and stop (or bounce) a skin away from
// solid colliders; then overlapping pairs raise OnTrigger*/OnCollision* Enter, Stay and Exit on both sides, and each
// playing particle system that sends collision messages sends OnParticleCollision(other GameObject) to its own scripts
// for each 3D collider its particles' reach meets (a segment along its transform.right, startSpeed * startLifetime long,
// tested like Linecast: enabled colliders of active objects, triggers too, not on the Ignore Raycast layer).
// Axis-aligned: boxes (and circles, by their bounds when blocking) in x and y, no friction; a box turned with its object
// about z takes the bounds of the turned box (a quarter turn swaps its width and height).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal interface IBody
	{
		Vector3 Velocity { get; set; }
		bool Dynamic { get; }
		Vector3 Gravity { get; }
		float Spin { get; }
		Vector3 TakeForce();
	}

	internal interface IShape
	{
		bool On { get; }
		bool Trigger { get; }
		bool Circle { get; }
		Bounds Box { get; }
		IBody Body { get; }
		float Bounce { get; }
		int Layer { get; }
		/// <summary>The Collision2D/Collision that this shape is, seen from the other side.</summary>
		object Describe(Vector2[] points);
	}

	/// <summary>An unordered pair of objects, compared by reference.</summary>
	internal struct Pair : IEquatable<Pair>
	{
		public readonly object a, b;
		public Pair(object a, object b) { this.a = a; this.b = b; }
		public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a); }
		public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
	}

	internal sealed class PhysicsWorld
	{
		/// <summary>Resting gap between solid colliders (Unity's contact offset); closer than two skins counts as touching.</summary>
		const float Skin = 0.01f;
		/// <summary>Slower impacts than this do not bounce (Unity's velocity threshold).</summary>
		const float BounceThreshold = 1f;

		internal static readonly PhysicsWorld Flat = new PhysicsWorld(typeof(Collider2D), typeof(Rigidbody2D), "2D", Physics2D.Ignored);
		internal static readonly PhysicsWorld Solid = new PhysicsWorld(typeof(Collider), typeof(Rigidbody), "", (a, b) => false);

		internal sealed class Item
		{
			public IShape shape;
			public IBody body;
			public bool trigger, circle, dynamic;
			public Bounds box;
			public int index;
		}

		sealed class Contact
		{
			public IShape a, b;
			public bool trigger;
			public Vector2[] points;
		}

		readonly Type shapeType, bodyType;
		readonly string suffix;
		readonly Func<IShape, IShape, bool> ignored;
		Dictionary<Pair, Contact> contacts = new Dictionary<Pair, Contact>();

		PhysicsWorld(Type shapeType, Type bodyType, string suffix, Func<IShape, IShape, bool> ignored)
		{
			this.shapeType = shapeType; this.bodyType = bodyType; this.suffix = suffix; this.ignored = ignored;
		}

#pragma warning disable CA2255 // hooks Engine.FixedStep and Engine.Resetting as the assembly loads
		[ModuleInitializer]
		internal static void Hook()
		{
			Engine.FixedStep += dt => { Physics2D.ForgetDestroyed(); Flat.Step(dt); Solid.Step(dt); Solid.Particles(); };
			Engine.Resetting += () => { Physics2D.Reset(); Flat.contacts.Clear(); Solid.contacts.Clear(); };
		}
#pragma warning restore CA2255

		/// <summary>The enabled colliders of active scene objects, with their attached bodies and current bounds.</summary>
		internal List<Item> Gather()
		{
			List<Item> items = new List<Item>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c.destroyed || !shapeType.IsInstanceOfType(c) || !((IShape)c).On) continue;
					IShape s = (IShape)c;
					IBody body = s.Body;
					items.Add(new Item { shape = s, body = body, trigger = s.Trigger, circle = s.Circle, dynamic = body != null && body.Dynamic, box = s.Box, index = items.Count });
				}
			}
			return items;
		}

		void Step(float dt)
		{
			List<Item> items = Gather();
			List<IBody> bodies = Engine.SceneObjects().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.Where(c => !c.destroyed && bodyType.IsInstanceOfType(c))).Cast<IBody>().ToList();
			foreach (IBody body in bodies)
			{
				Vector3 force = body.TakeForce();
				if (body.Dynamic) body.Velocity += (body.Gravity + force) * dt;
				Move(body, items, dt);
				if (body.Spin != 0f) ((Component)body).transform.Rotate(0f, 0f, body.Spin * dt);
			}
			foreach (Item item in items) item.box = item.shape.Box;
			Touches(items);
		}

		/// <summary>Each playing particle system with collision messages tells its own scripts about the colliders its reach meets.</summary>
		void Particles()
		{
			List<ParticleSystem> systems = Engine.SceneObjects().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<ParticleSystem>()).Where(ps => !ps.destroyed && ps.collisionMessages && ps.isPlaying).ToList();
			if (systems.Count == 0) return;
			List<Item> items = Gather();
			foreach (ParticleSystem ps in systems)
			{
				float reach = ps.startSpeed * ps.startLifetime;
				if (reach <= 0f) continue;
				Vector2 start = ps.transform.position, end = start + (Vector2)(ps.transform.right * reach);
				foreach (Item item in items)
				{
					if (item.shape.Layer == Physics2D.IgnoreRaycastLayer || Enter(item, start, end) < 0f) continue;
					GameObject other = ((Component)item.shape).gameObject;
					foreach (MonoBehaviour mb in ps.GetComponents<MonoBehaviour>())
						if (!mb.destroyed) Engine.Send(mb, "OnParticleCollision", other);
				}
			}
		}

		/// <summary>Moves a body by its velocity, x then y; a dynamic body's solid colliders stop a skin short of other solid colliders.</summary>
		void Move(IBody body, List<Item> items, float dt)
		{
			Transform t = ((Component)body).transform;
			Vector3 v = body.Velocity, d = v * dt;
			if (!body.Dynamic) { t.position += d; return; }
			List<Item> own = items.Where(i => i.body == body && !i.trigger).ToList();
			List<Item> walls = items.Where(i => i.body != body && !i.trigger).ToList();
			for (int axis = 0; axis < 2; axis++)
			{
				float move = Get(d, axis);
				if (move == 0f) continue;
				float bounce = -1f;
				foreach (Item a in own)
					foreach (Item w in walls)
					{
						int o = 1 - axis;
						if (Get(a.box.min, o) >= Get(w.box.max, o) || Get(a.box.max, o) <= Get(w.box.min, o)) continue;
						float gap = move > 0 ? Get(w.box.min, axis) - Get(a.box.max, axis) : Get(a.box.min, axis) - Get(w.box.max, axis);
						if (gap < -Skin || ignored(a.shape, w.shape)) continue;
						float allowed = Math.Max(0f, gap - Skin);
						if (allowed < Math.Abs(move)) { move = Math.Sign(move) * allowed; bounce = Math.Max(a.shape.Bounce, w.shape.Bounce); }
					}
				t.position += axis == 0 ? new Vector3(move, 0f, 0f) : new Vector3(0f, move, 0f);
				foreach (Item a in items) if (a.body == body) a.box = a.shape.Box;
				if (bounce >= 0f)
				{
					float speed = Get(v, axis);
					v = Set(v, axis, Math.Abs(speed) < BounceThreshold ? 0f : -speed * bounce);
				}
			}
			if (d.z != 0f) t.position += new Vector3(0f, 0f, d.z);
			body.Velocity = v;
		}

		/// <summary>Finds this step's touching pairs and sends Enter (new), Stay (kept) and Exit (ended; a destroyed side drops silently).</summary>
		void Touches(List<Item> items)
		{
			Dictionary<Pair, Contact> now = new Dictionary<Pair, Contact>();
			foreach (Item a in items)
			{
				if (a.body == null) continue;
				foreach (Item b in items)
				{
					if (b.body == a.body || b.body != null && b.index <= a.index) continue;
					bool trigger = a.trigger || b.trigger;
					if (!trigger && !a.dynamic && !b.dynamic) continue;
					if (!(trigger ? Overlap(a, b) : Touch(a.box, b.box)) || ignored(a.shape, b.shape)) continue;
					now[new Pair(a.shape, b.shape)] = new Contact { a = a.shape, b = b.shape, trigger = trigger, points = trigger ? null : Points(a.box, b.box) };
				}
			}
			Dictionary<Pair, Contact> before = contacts;
			contacts = now;
			foreach (KeyValuePair<Pair, Contact> pair in now)
			{
				Contact old;
				bool kept = before.TryGetValue(pair.Key, out old) && old.trigger == pair.Value.trigger;
				if (old != null && !kept) Send(old, "Exit");
				Send(pair.Value, kept ? "Stay" : "Enter");
			}
			foreach (KeyValuePair<Pair, Contact> pair in before)
				if (!now.ContainsKey(pair.Key) && !((Object)pair.Value.a).destroyed && !((Object)pair.Value.b).destroyed) Send(pair.Value, "Exit");
		}

		void Send(Contact c, string kind)
		{
			Deliver(c.a, c.b, c, kind);
			Deliver(c.b, c.a, c, kind);
		}

		/// <summary>The message goes to the scripts of the collider's GameObject and of its rigidbody's GameObject, disabled ones too.</summary>
		void Deliver(IShape self, IShape other, Contact c, string kind)
		{
			string method = (c.trigger ? "OnTrigger" : "OnCollision") + kind + suffix;
			object arg = c.trigger ? other : other.Describe(c.points);
			GameObject go = ((Component)self).gameObject;
			IBody body = self.Body;
			List<GameObject> targets = new List<GameObject> { go };
			if (body != null && ((Component)body).gameObject != go) targets.Add(((Component)body).gameObject);
			foreach (GameObject target in targets)
			{
				if (!target.activeInHierarchy) continue;
				foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
					if (!mb.destroyed) Engine.Send(mb, method, arg);
			}
		}

		// ---- shapes

		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : v.y; }
		static Vector3 Set(Vector3 v, int axis, float value) { if (axis == 0) v.x = value; else v.y = value; return v; }

		static bool Touch(Bounds a, Bounds b)
		{
			return Math.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x + 2f * Skin
				&& Math.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y + 2f * Skin;
		}

		static bool Overlap(Item a, Item b)
		{
			if (a.circle && b.circle) return Vector2.Distance(a.box.center, b.box.center) < a.box.extents.x + b.box.extents.x;
			if (a.circle || b.circle)
			{
				Item circle = a.circle ? a : b, box = a.circle ? b : a;
				Vector2 c = circle.box.center, min = box.box.min, max = box.box.max;
				Vector2 nearest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
				return Vector2.Distance(c, nearest) < circle.box.extents.x;
			}
			return Math.Abs(a.box.center.x - b.box.center.x) < a.box.extents.x + b.box.extents.x
				&& Math.Abs(a.box.center.y - b.box.center.y) < a.box.extents.y + b.box.extents.y;
		}

		/// <summary>Two contact points: the ends of the shared stretch of the facing sides, midway between them.</summary>
		static Vector2[] Points(Bounds a, Bounds b)
		{
			float sx = Math.Abs(a.center.x - b.center.x) - a.extents.x - b.extents.x;
			float sy = Math.Abs(a.center.y - b.center.y) - a.extents.y - b.extents.y;
			int axis = sx > sy ? 0 : 1, o = 1 - axis;
			float face = Get(a.center, axis) < Get(b.center, axis) ? (Get(a.max, axis) + Get(b.min, axis)) / 2f : (Get(a.min, axis) + Get(b.max, axis)) / 2f;
			float lo = Math.Max(Get(a.min, o), Get(b.min, o)), hi = Math.Min(Get(a.max, o), Get(b.max, o));
			return axis == 1 ? new[] { new Vector2(lo, face), new Vector2(hi, face) } : new[] { new Vector2(face, lo), new Vector2(face, hi) };
		}

		/// <summary>Where the segment start-end first meets the shape, as a fraction of its length (0 when it starts inside); -1: never.</summary>
		internal static float Enter(Item item, Vector2 start, Vector2 end)
		{
			Vector2 d = end - start;
			if (item.circle)
			{
				Vector2 f = start - (Vector2)item.box.center;
				float r = item.box.extents.x;
				float cc = f.x * f.x + f.y * f.y - r * r;
				if (cc <= 0f) return 0f;
				float a = d.x * d.x + d.y * d.y, b = 2f * (f.x * d.x + f.y * d.y), disc = b * b - 4f * a * cc;
				if (a == 0f || disc < 0f) return -1f;
				float t = (-b - (float)Math.Sqrt(disc)) / (2f * a);
				return t >= 0f && t <= 1f ? t : -1f;
			}
			float t0 = 0f, t1 = 1f;
			for (int axis = 0; axis < 2; axis++)
			{
				float s = Get(start, axis), dd = Get(d, axis), lo = Get(item.box.min, axis), hi = Get(item.box.max, axis);
				if (dd == 0f) { if (s < lo || s > hi) return -1f; continue; }
				float ta = (lo - s) / dd, tb = (hi - s) / dd;
				if (ta > tb) { float x = ta; ta = tb; tb = x; }
				t0 = Math.Max(t0, ta); t1 = Math.Min(t1, tb);
				if (t0 > t1) return -1f;
			}
			return t0;
		}
	}
}
