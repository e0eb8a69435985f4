// A stand-in for the Unity engine's player loop: the world of live objects, their messages in Unity's
// order (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, ...), Instantiate, Destroy at the end of
// the frame, coroutines, InvokeRepeating and scene loading. Engine is what the host and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's handle on the engine: scene builders stand in for the scene files, and frames run
	/// at a fixed step.
	/// </summary>
	public static class Engine
	{
		/// <summary>
		/// Every frame lasts this same time here, while in Unity deltaTime follows how long each
		/// frame really took.
		/// </summary>
		public const float frameStep = 1f / 30f;

		public static void RegisterScene(string name, Action build)
		{
			World.builders[name] = build;
		}

		public static void Step()
		{
			World.Frame();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / frameStep - 0.001f);
			for (int i = 0; i < frames && !World.quitRequested; i++)
				World.Frame();
		}

		public static bool quitRequested { get { return World.quitRequested; } }

		/// <summary>
		/// Ends the run as Unity does on quit: OnApplicationQuit to every script, then the
		/// PlayerPrefs are written.
		/// </summary>
		public static void Quit()
		{
			World.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			World.quitRequested = true;
		}

		/// <summary>
		/// Destroys every object, persistent ones too, and starts a fresh world with the clock at
		/// zero, as a new start of the program would (PlayerPrefs stay as they are).
		/// </summary>
		public static void Reset()
		{
			World.Reset();
		}
	}

	internal static class World
	{
		internal class Invoke
		{
			public MonoBehaviour owner;
			public string method;
			public float wait;
			public float rate;
		}

		class Routine
		{
			public Coroutine handle;
			public object wait;
			public float seconds;
			public int readyFrame;
		}

		internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Invoke> invokes = new List<Invoke>();
		static List<Routine> routines = new List<Routine>();
		static List<Object> destroyQueue = new List<Object>();
		static List<GameObject> deferred = new List<GameObject>();
		static int deferAwake;
		static int frame;
		internal static string activeScene = string.Empty;
		static string pendingScene;
		static AsyncOperation pendingOperation;
		internal static bool quitRequested;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (deferAwake > 0)
				deferred.Add(go);
		}

		internal static void Attach(GameObject go, Transform t)
		{
			t.owner = go;
			if (go.components.Count == 0)
				go.components.Add(t);
			else
				go.components[0] = t;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(go.transform is RectTransform))
					ToRectTransform(go);
				return go.transform;
			}
			for (Type t = type; t != null; t = t.BaseType)
				foreach (RequireComponent required in t.GetCustomAttributes(typeof(RequireComponent), false))
					if (go.GetComponent(required.m_Type0) == null)
						AddComponent(go, required.m_Type0);

			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			go.components.Add(c);
			FillSerializable(c);
			c.Added();
			if (deferAwake == 0 && go.activeInHierarchy)
			{
				Awake(c);
				Enable(c);
			}
			return c;
		}

		static void ToRectTransform(GameObject go)
		{
			Transform old = go.transform;
			var rt = new RectTransform();
			rt.localPositionValue = old.localPositionValue;
			rt.localRotationValue = old.localRotationValue;
			rt.localScaleValue = old.localScaleValue;
			rt.parentTransform = old.parentTransform;
			if (old.parentTransform != null)
				old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
			rt.children = old.children;
			foreach (var child in rt.children)
				child.parentTransform = rt;
			Attach(go, rt);
		}

		/// <summary>
		/// As Unity's serializer does, null serializable lists, arrays, strings and events of a
		/// script are made empty.
		/// </summary>
		static void FillSerializable(Component c)
		{
			if (IsStub(c.GetType()))
				return;
			foreach (var field in ScriptFields(c.GetType()))
			{
				if (field.GetValue(c) != null)
					continue;
				Type ft = field.FieldType;
				if (ft == typeof(string))
					field.SetValue(c, string.Empty);
				else if (ft.IsArray)
					field.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					field.SetValue(c, Activator.CreateInstance(ft));
				else if (typeof(Events.UnityEventBase).IsAssignableFrom(ft))
					field.SetValue(c, Activator.CreateInstance(ft));
			}
		}

		static bool IsStub(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		/// <summary>
		/// The fields Unity would serialize on a script: public or [SerializeField] instance fields.
		/// </summary>
		static IEnumerable<FieldInfo> ScriptFields(Type type)
		{
			for (Type t = type; t != null && !IsStub(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
						yield return f;
		}

		internal static void Awake(Component c)
		{
			if (c.awoken || c.destroyed)
				return;
			c.awoken = true;
			Send(c, "Awake");
		}

		internal static void Enable(Component c)
		{
			var b = c as Behaviour;
			if (b == null || !b.enabled || c.enableSent || c.destroyed || !c.owner.activeInHierarchy)
				return;
			c.enableSent = true;
			Send(c, "OnEnable");
		}

		static void Disable(Component c)
		{
			if (!c.enableSent)
				return;
			c.enableSent = false;
			Send(c, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (deferAwake > 0 || b.owner == null || !b.awoken || !b.owner.activeInHierarchy)
				return;
			if (b.enabled)
				Enable(b);
			else
				Disable(b);
		}

		internal static void ActivationChanged(GameObject go, bool before)
		{
			if (deferAwake > 0 || go.destroyed)
				return;
			bool after = go.activeInHierarchy;
			if (before == after)
				return;
			if (after)
				Activate(go.transform);
			else
				Deactivate(go.transform);
		}

		static void Activate(Transform t)
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			foreach (var c in t.gameObject.components.ToArray())
			{
				Awake(c);
				Enable(c);
			}
			foreach (var child in t.children.ToArray())
				Activate(child);
		}

		static void Deactivate(Transform t)
		{
			foreach (var c in t.gameObject.components.ToArray())
				Disable(c);
			foreach (var r in routines)
				if (r.handle.owner.owner == t.gameObject)
					r.handle.stopped = true;
			foreach (var child in t.children.ToArray())
				if (child.gameObject.activeSelf)
					Deactivate(child);
		}

		internal static void Destroy(Object obj)
		{
			if (obj == null || obj.destroyPending)
				return;
			obj.destroyPending = true;
			destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			var go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy)
					Deactivate(go.transform);
				DestroyHierarchy(go.transform);
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
				return;
			}
			var c = obj as Component;
			// Destroying a Transform does nothing here; Unity refuses it and logs an error.
			if (c != null && !(c is Transform))
			{
				Disable(c);
				if (c.awoken)
					Send(c, "OnDestroy");
				c.destroyed = true;
				c.owner.components.Remove(c);
			}
		}

		static void DestroyHierarchy(Transform t)
		{
			foreach (var child in t.children.ToArray())
				DestroyHierarchy(child);
			GameObject go = t.gameObject;
			foreach (var c in go.components.ToArray())
				if (c.awoken)
					Send(c, "OnDestroy");
			foreach (var c in go.components)
				c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneObject(source.transform, null, map);
			foreach (var pair in map)
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue)
				copy.transform.position = position.Value;
			if (rotation.HasValue)
				copy.transform.rotation = rotation.Value;
			if (deferAwake == 0 && copy.activeInHierarchy)
				Activate(copy.transform);
			return map[original];
		}

		static GameObject CloneObject(Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject from = source.gameObject;
			var go = new GameObject(from.name, source is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.tag = from.tag;
			go.layer = from.layer;
			go.activeSelfValue = from.activeSelfValue;
			map[from] = go;
			map[source] = go.transform;
			go.transform.parentTransform = parent;
			if (parent != null)
				parent.children.Add(go.transform);
			foreach (var c in from.components)
			{
				if (c is Transform)
					continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.owner = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in source.children)
				CloneObject(child, go.transform, map);
			return go;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
			{
				bool stub = IsStub(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// UnityEvent fields are not copied, so a clone keeps what its constructor gave
					// them, while Unity's Instantiate copies their persistent listeners.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
						continue;
					if (!stub && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)))
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
				return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			// Plain classes and structs of the game count as not serializable here and keep their
			// constructor values in a clone, while Unity also copies those marked [Serializable].
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && IsStub(t));
		}

		/// <summary>
		/// A reference into the copied hierarchy points to the copy, also inside lists and arrays.
		/// </summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			var array = value as Array;
			if (array != null)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			var list = value as IList;
			if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		internal static Object Find(Type type)
		{
			foreach (var go in objects)
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (type.IsInstanceOfType(c))
							return c;
			return null;
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (candidate.Name == name && candidate.GetParameters().Length <= 1)
					{
						m = candidate;
						break;
					}
			methods[(type, name)] = m;
			return m;
		}

		/// <summary>
		/// Calls a message by name, private ones too; an exception is logged, as Unity does, and
		/// the frame goes on.
		/// </summary>
		internal static void Send(Component c, string name, object argument = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null)
				return;
			try
			{
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void Broadcast(string name, object argument)
		{
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour && c.awoken)
							Send(c, name, argument);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			// A coroutine starts here even when its owner's object is inactive; Unity logs an
			// error in that case and starts nothing.
			var r = new Routine { handle = new Coroutine { owner = owner } };
			r.handle.stack.Push(routine);
			Advance(r);
			if (!r.handle.done)
				routines.Add(r);
			return r.handle;
		}

		static void Advance(Routine r)
		{
			Stack<IEnumerator> stack = r.handle.stack;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				r.wait = current;
				r.seconds = current is WaitForSeconds ? ((WaitForSeconds)current).seconds : 0;
				r.readyFrame = frame + 1;
				return;
			}
			r.handle.done = true;
		}

		static bool Ready(Routine r)
		{
			if (r.wait is WaitForSeconds)
			{
				r.seconds -= Time.deltaTime;
				return r.seconds <= 0;
			}
			if (r.wait is AsyncOperation)
				return ((AsyncOperation)r.wait).isDone;
			if (r.wait is Coroutine)
				return ((Coroutine)r.wait).done;
			if (r.wait is WaitForEndOfFrame)
				return false;
			return frame >= r.readyFrame;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (var r in routines.ToArray())
			{
				if (r.handle.stopped || r.handle.owner == null)
				{
					r.handle.done = true;
					routines.Remove(r);
					continue;
				}
				if (endOfFrame ? r.wait is WaitForEndOfFrame : Ready(r))
				{
					Advance(r);
					if (r.handle.done)
						routines.Remove(r);
				}
			}
		}

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.owner == null)
				{
					invokes.Remove(i);
					continue;
				}
				i.wait -= Time.deltaTime;
				if (i.wait <= 0)
				{
					i.wait += i.rate;
					Send(i.owner, i.method);
				}
			}
		}

		internal static void Frame()
		{
			frame++;
			Time.Advance(Engine.frameStep);
			Input.BeginFrame();

			var live = new List<Component>();
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy)
					live.AddRange(go.components);

			foreach (var c in live)
			{
				var b = c as MonoBehaviour;
				if (b != null && b.awoken && !b.started && b.enabled && !b.destroyed && b.owner.activeInHierarchy)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			// Update is the only per-frame message sent here; Unity also sends FixedUpdate and
			// LateUpdate.
			foreach (var c in live)
			{
				var b = c as Behaviour;
				if (b == null || !b.started && b is MonoBehaviour || !b.enabled || b.destroyed || !b.owner.activeInHierarchy)
					continue;
				if (b is MonoBehaviour)
					Send(b, "Update");
				else if (b is Animator)
					((Animator)b).Tick();
			}

			RunRoutines(false);
			RunInvokes();
			DG.Tweening.DOTween.EngineUpdate(Time.deltaTime, Time.unscaledDeltaTime);
			Renderer.CheckVisibility(live);
			RunRoutines(true);

			while (destroyQueue.Count > 0)
			{
				var queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in queue)
					DestroyNow(o);
			}
			LoadPendingScene();
		}

		internal static void RequestScene(string name, AsyncOperation operation)
		{
			pendingScene = name;
			pendingOperation = operation;
		}

		static void LoadPendingScene()
		{
			if (pendingScene == null)
				return;
			if (pendingOperation != null && pendingOperation.progress < 0.9f)
			{
				// Progress climbs by 0.3 a frame (0.3, 0.6, then 0.9) before the scene is built on
				// the next frame, while in Unity progress follows the real loading.
				pendingOperation.progress = Math.Min(0.9f, pendingOperation.progress + 0.3f);
				return;
			}
			string name = pendingScene;
			AsyncOperation operation = pendingOperation;
			pendingScene = null;
			pendingOperation = null;

			Action build;
			if (!builders.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (var go in objects.ToArray())
				if (go.transform.parentTransform == null && !go.persistent && !go.destroyed)
					DestroyNow(go);
			activeScene = name;
			deferAwake++;
			try
			{
				build();
			}
			finally
			{
				deferAwake--;
			}
			var created = deferred.ToArray();
			deferred.Clear();
			foreach (var go in created)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
					{
						Awake(c);
						Enable(c);
					}
			if (operation != null)
			{
				operation.progress = 1;
				operation.isDone = true;
			}
		}

		internal static void Reset()
		{
			foreach (var go in objects.ToArray())
				if (go.transform.parentTransform == null && !go.destroyed)
					DestroyNow(go);
			objects.Clear();
			routines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			deferred.Clear();
			pendingScene = null;
			pendingOperation = null;
			activeScene = string.Empty;
			quitRequested = false;
			frame = 0;
			DG.Tweening.DOTween.EngineReset();
			Time.ResetClock();
			Input.ResetInput();
		}
	}
}
