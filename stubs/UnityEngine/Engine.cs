// Stand-in for the Unity player loop. Not part of Unity's API: the hosting calls that host/ and the tests use
// (reset the world, register and build scenes, make prefabs, step one frame, read the log), and the engine's own
// bookkeeping (objects, lifecycle messages, Invoke, coroutines, Destroy, scene loading) behind the API stand-ins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame lasts exactly 1/60 s of game time (times Time.timeScale), unlike Unity,
		/// where a frame lasts as long as the real time that passed. Runs therefore repeat the same
		/// Time values, and 60 frames at timeScale 1 make Time.time 1.
		/// </summary>
		internal const float FrameTime = 1f / 60f;

		class Scene { public string name; public int index; public Action build; }
		class Invocation { public MonoBehaviour target; public string method; public float due, rate; }
		class PendingDestroy { public Object target; public float due; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Scene> scenes = new List<Scene>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		static Scene current;
		static AsyncOperation pendingLoad;
		static float fixedTime;
		static int building;

		/// <summary>Every log line (print, exceptions in scripts) goes here; the host prints it.</summary>
		public static Action<string> Log = Console.WriteLine;
		/// <summary>Raised with the scene's name each time a scene is loaded.</summary>
		public static event Action<string> SceneLoaded;
		/// <summary>Raised by Reset so that every stand-in starts from a clean state.</summary>
		internal static event Action Resetting;
		/// <summary>Raised at each fixed step after FixedUpdate (the physics runs here).</summary>
		internal static event Action<float> FixedStep;
		/// <summary>Raised at the end of each frame (input devices roll their state here).</summary>
		internal static event Action FrameEnded;

		public static int Frame { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static string CurrentScene { get { return current == null ? null : current.name; } }
		internal static int CurrentSceneIndex { get { return current == null ? -1 : current.index; } }

		/// <summary>Empties the world: no objects, no scenes, time 0, the seeded Random, PlayerPrefs read from the file (none: empty).</summary>
		public static void Reset(string prefsPath)
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); scenes.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear(); pendingAwake.Clear();
			current = null; pendingLoad = null; fixedTime = 0; building = 0; Frame = 0;
			QuitRequested = false;
			Time.time = 0; Time.deltaTime = FrameTime; Time.timeScale = 1f;
			Random.Reset();
			PlayerPrefs.Load(prefsPath);
			if (Resetting != null) Resetting();
		}

		public static void RegisterScene(string name, int buildIndex, Action build)
		{
			scenes.RemoveAll(s => s.name == name);
			scenes.Add(new Scene { name = name, index = buildIndex, build = build });
		}

		/// <summary>Loads a registered scene at once (the player's first scene).</summary>
		public static void LoadScene(string name) { RequestLoad(name, -1); DoLoad(); }

		/// <summary>Runs a builder: the objects it makes get Awake/OnEnable once it is done, as in a loaded scene.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building > 0) return;
			List<Component> awaking = pendingAwake.ToList();
			pendingAwake.Clear();
			foreach (Component c in awaking)
				if (c is MonoBehaviour && !c.destroyed && c.gameObject.activeInHierarchy) Activate((MonoBehaviour)c);
		}

		/// <summary>Makes a GameObject (with its children) a prefab asset: outside the scene, never updated, kept across loads.</summary>
		public static GameObject Prefab(GameObject go)
		{
			objects.Remove(go);
			go.isAsset = true;
			foreach (Transform child in go.transform.children) Prefab(child.gameObject);
			return go;
		}

		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(go => !go.destroyed).ToList(); }

		/// <summary>One frame of the player loop.</summary>
		public static void Step()
		{
			Frame++;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in Live()) if (!mb.started) { mb.started = true; Send(mb, "Start"); }
			fixedTime += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "FixedUpdate", new object[0]);
				if (FixedStep != null) FixedStep(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "Update", new object[0]);
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "LateUpdate", new object[0]);
			RunCoroutines(true);
			if (FrameEnded != null) FrameEnded();
			foreach (PendingDestroy d in destroys.Where(d => d.due <= Time.time).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.target);
			}
			if (pendingLoad != null && pendingLoad.allowSceneActivation) DoLoad();
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && ((MonoBehaviour)c).awoken) live.Add((MonoBehaviour)c);
			return live.Where(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy);
		}

		// ---- objects and lifecycle

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static GameObject Root(GameObject go) { Transform t = go.transform; while (t.parent != null) t = t.parent; return t.gameObject; }

		internal static void ComponentAdded(Component c)
		{
			if (building > 0 || c.gameObject.isAsset) { pendingAwake.Add(c); return; }
			if (c is MonoBehaviour && c.gameObject.activeInHierarchy) Activate((MonoBehaviour)c);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", new object[0]); }
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", new object[0]);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset || (building > 0 && nowActive)) return;
			foreach (Component c in go.components.ToList())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (nowActive) Activate(mb);
				else
				{
					coroutines.RemoveAll(co => co.owner == mb);
					if (mb.enabled && mb.awoken) Call(mb, "OnDisable", new object[0]);
				}
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, nowActive);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			Call(mb, mb.enabled ? "OnEnable" : "OnDisable", new object[0]);
		}

		internal static void ScheduleDestroy(Object obj, float delay) { destroys.Add(new PendingDestroy { target = obj, due = Time.time + delay }); }

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is Transform) return;
				if (c is MonoBehaviour) Ending((MonoBehaviour)c);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToList()) if (c is MonoBehaviour) Ending((MonoBehaviour)c);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}

		static void Ending(MonoBehaviour mb)
		{
			coroutines.RemoveAll(co => co.owner == mb);
			invokes.RemoveAll(i => i.target == mb);
			if (!mb.awoken) return;
			if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", new object[0]);
			Call(mb, "OnDestroy", new object[0]);
		}

		// ---- calling script methods by name (private ones too, as Unity's messages do)

		internal static MethodInfo Method(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methods[key] = m;
			return m;
		}

		/// <summary>Calls the named method if the script has it; an exception is logged and the game goes on, as in Unity.</summary>
		internal static object Call(MonoBehaviour mb, string name, object[] args)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] pass = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++) pass[i] = i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
			try { return m.Invoke(mb, pass); }
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException;
				Log(inner.GetType().Name + ": " + inner.Message + " (" + mb.GetType().Name + "." + name + ")\n" + inner.StackTrace);
				return null;
			}
		}

		/// <summary>A message (Start, SendMessage, a physics callback): a method that returns IEnumerator runs as a coroutine.</summary>
		internal static void Send(MonoBehaviour mb, string name, params object[] args)
		{
			IEnumerator routine = Call(mb, name, args) as IEnumerator;
			if (routine != null) StartCoroutine(mb, routine);
		}

		// ---- Invoke

		internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float rate)
		{
			invokes.Add(new Invocation { target = mb, method = method, due = Time.time + delay, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Any(i => i.target == mb && i.method == method); }

		static void RunInvokes()
		{
			while (true)
			{
				Invocation next = invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).FirstOrDefault();
				if (next == null) return;
				if (next.rate > 0) next.due += next.rate; else invokes.Remove(next);
				if (!next.target.destroyed) Call(next.target, next.method, new object[0]);
			}
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = mb, routine = routine };
			if (routine == null) { co.done = true; return co; }
			if (!mb.gameObject.activeInHierarchy)
			{
				Log("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e)
			{
				Log(e.GetType().Name + ": " + e.Message + " (coroutine of " + co.owner.GetType().Name + ")\n" + e.StackTrace);
				more = false;
			}
			if (!more) { co.done = true; coroutines.Remove(co); return; }
			co.wait = co.routine.Current;
			co.waitFrame = Frame;
			if (co.wait is IEnumerator) co.wait = StartCoroutine(co.owner, (IEnumerator)co.wait);
			if (co.wait is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)co.wait).seconds;
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return Frame > co.waitFrame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && coroutines.Contains(co) && Ready(co, endOfFrame)) Advance(co);
		}

		// ---- scenes

		internal static AsyncOperation RequestLoad(string name, int index)
		{
			Scene s = scenes.FirstOrDefault(x => x.name == name || (name == null && x.index == index));
			if (s == null)
			{
				Log("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
				return new AsyncOperation();
			}
			pendingLoad = new AsyncOperation { sceneName = s.name };
			return pendingLoad;
		}

		static void DoLoad()
		{
			AsyncOperation op = pendingLoad;
			pendingLoad = null;
			Scene s = scenes.First(x => x.name == op.sceneName);
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList()) DestroyNow(go);
			destroys.RemoveAll(d => d.target.destroyed);
			current = s;
			if (SceneLoaded != null) SceneLoaded(s.name);
			Build(s.build);
			op.loaded = true;
		}

		// ---- Instantiate

		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>();
			GameObject copy = CopyHierarchy(source, null, map, made);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPositionValue = position;
			copy.transform.localRotationValue = rotation;
			foreach (Component c in made)
				if (c is MonoBehaviour && !c.destroyed && c.gameObject.activeInHierarchy) Activate((MonoBehaviour)c);
			return copy;
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.tag = source.tag; go.layer = source.layer; go.activeSelfValue = source.activeSelfValue;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) { go.transform.parentValue = parent; parent.children.Add(go.transform); }
			foreach (Component c in source.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
				made.Add(n);
			}
			foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, go.transform, map, made);
			return go;
		}

		static bool Serialized(FieldInfo f, bool engineType)
		{
			if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly && !engineType) return false;
			return engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, engineType) && !(engineType && f.IsInitOnly && f.FieldType.IsGenericType))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array a = (Array)value, b = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
				return b;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList b = (IList)Activator.CreateInstance(type);
				foreach (object x in (IList)value) b.Add(CopyValue(x, map));
				return b;
			}
			if (type.IsClass && type.IsSerializable && type.Assembly != typeof(Engine).Assembly && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type))
			{
				object b = Activator.CreateInstance(type, true);
				CopyFields(value, b, type, map);
				return b;
			}
			return value;
		}
	}
}
