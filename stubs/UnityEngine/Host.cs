// Stand-in for the Unity player's frame loop: the host (example or test) builds scenes in code,
// registers assets and steps frames. Written for this project; no editor or renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		internal sealed class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public object waitingFor;
			public double resumeAt;
			public int frame;
			public bool done;
		}

		internal sealed class Pending
		{
			public MonoBehaviour owner;
			public string name;
			public double due;
			public float rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static double now;
		internal static int frame;
		internal static string level = "";
		static GameObject mouseTarget;

		// Forgets every object, asset, level and device state, for a fresh start.
		public static void Reset()
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).Reverse().ToArray())
				DestroyNow(go);
			objects.Clear();
			routines.Clear();
			invokes.Clear();
			doomed.Clear();
			levels.Clear();
			assets.Clear();
			now = 0;
			frame = 0;
			level = "";
			mouseTarget = null;
			Time.deltaTime = 0f;
			Input.Reset();
			PlayerPrefs.DeleteAll();
			AndroidJavaObject.calls.Clear();
			Gizmos.drawn.Clear();
			Gizmos.matrix = Matrix4x4.identity;
			Gizmos.color = Color.white;
			Random.InitState(0);
			Vuforia.CameraDevice.instance = null;
			ScreenshotManager.saved.Clear();
		}

		// The scene that Application.LoadLevel(name) builds after the old objects are gone.
		public static void AddLevel(string name, Action build)
		{
			levels[name] = build;
		}

		// Makes asset available to Resources.Load(path). A registered game object leaves the
		// scene: lookups do not find it and no script of it runs until a copy is instantiated.
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is GameObject go)
				foreach (Transform t in go.transform.SelfAndDescendants())
				{
					t.gameObject.isAsset = true;
					objects.Remove(t.gameObject);
				}
		}

		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			double end = now + seconds - 1e-6;
			while (now < end)
				Step(deltaTime);
		}

		/// <summary>
		/// Each frame runs Start, then mouse messages, Update, due invokes, coroutines, particle
		/// emitters and due destroys, in that order. FixedUpdate and LateUpdate are never sent,
		/// while Unity's player calls both every frame.
		/// </summary>
		public static void Step(float deltaTime = 1f / 30f)
		{
			frame++;
			now += deltaTime;
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour b in LiveBehaviours())
				if (!b.started)
				{
					b.started = true;
					if (Send(b, "Start", new object[0]) is IEnumerator body)
						StartRoutine(b, body, null);
				}
			MouseMessages();
			foreach (MonoBehaviour b in LiveBehaviours())
				if (b.started && b.enabled && !b.destroyed)
					Send(b, "Update", new object[0]);
			foreach (Pending p in invokes.Where(i => i.due <= now + 1e-6).ToArray())
			{
				if (p.owner.destroyed)
				{
					invokes.Remove(p);
					continue;
				}
				if (p.rate > 0f)
					p.due += p.rate;
				else
					invokes.Remove(p);
				Send(p.owner, p.name, new object[0]);
			}
			foreach (Routine r in routines.ToArray())
				if (!r.done && Ready(r))
					Advance(r);
			routines.RemoveAll(r => r.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy);
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (ParticleEmitter e in go.components.OfType<ParticleEmitter>().ToArray())
						e.Simulate(deltaTime);
			foreach (KeyValuePair<Object, double> d in doomed.ToArray())
				if (d.Value <= now + 1e-6)
				{
					doomed.Remove(d);
					DestroyNow(d.Key);
				}
		}

		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour b && b.enabled && !b.destroyed)
							yield return b;
		}

		// OnMouseDown, OnMouseDrag and OnMouseUp go to the object whose collider is under the
		// pointer when the left button goes down.
		static void MouseMessages()
		{
			bool down = Input.GetMouseButton(0);
			if (down && !Input.wasDown)
			{
				RaycastHit hit;
				Camera cam = Camera.main;
				if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
				{
					mouseTarget = hit.collider.gameObject;
					mouseTarget.SendMessage("OnMouseDown");
				}
			}
			else if (down && mouseTarget)
				mouseTarget.SendMessage("OnMouseDrag");
			else if (!down && Input.wasDown && mouseTarget)
			{
				mouseTarget.SendMessage("OnMouseUp");
				mouseTarget = null;
			}
			Input.wasDown = down;
		}

		static bool Ready(Routine r)
		{
			if (r.waitingFor is WaitForSeconds)
				return now + 1e-6 >= r.resumeAt;
			if (r.waitingFor is AsyncOperation op)
				return op.isDone;
			if (r.waitingFor is Coroutine c)
				return c.routine == null || c.routine.done;
			return frame > r.frame;
		}

		static void Advance(Routine r)
		{
			r.frame = frame;
			if (!r.body.MoveNext())
			{
				r.done = true;
				return;
			}
			r.waitingFor = r.body.Current;
			if (r.waitingFor is WaitForSeconds w)
				r.resumeAt = now + w.seconds;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			Routine r = new Routine { owner = owner, body = body, name = name };
			routines.Add(r);
			Advance(r);
			return new Coroutine { routine = r };
		}

		// Runs the named method (any visibility) whose parameters take args; null when there is none.
		internal static object Send(object target, string method, object[] args)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (m.Name != method || ps.Length != args.Length)
						continue;
					if (ps.Length == 1 && args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0]))
						continue;
					try
					{
						return m.Invoke(target, args);
					}
					catch (TargetInvocationException e)
					{
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			return null;
		}

		// Sends Awake, OnEnable and OnDisable as the behaviour's object and enabled state change.
		internal static void Refresh(Behaviour b)
		{
			if (b.destroyed || !b.gameObject.activeInHierarchy)
			{
				if (b.enableSent)
				{
					b.enableSent = false;
					Send(b, "OnDisable", new object[0]);
				}
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake", new object[0]);
			}
			if (b.enabled != b.enableSent && !b.destroyed)
			{
				b.enableSent = b.enabled;
				Send(b, b.enabled ? "OnEnable" : "OnDisable", new object[0]);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			doomed.Add(new KeyValuePair<Object, double>(obj, now + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.Skip(1).ToArray())
					DestroyNow(c);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				go.transform.destroyed = true;
			}
			else if (obj is Component c)
			{
				if (c is Transform)
					return;
				c.destroyed = true;
				if (c is Behaviour b)
				{
					Refresh(b);
					if (b.awoken)
						Send(b, "OnDestroy", new object[0]);
				}
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		internal static void LoadLevel(string name)
		{
			// A name with no registered build still clears the scene and sets the level name.
			// Unity instead logs an error and keeps the current scene.
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToArray())
				DestroyNow(go);
			level = name;
			Debug.Log("Level: " + name);
			Action build;
			if (levels.TryGetValue(name, out build))
				build();
		}

		// Copies the object with its children and components (field values copied, references
		// inside the copy pointing into the copy), then wakes the copy.
		internal static GameObject Clone(GameObject original, Action<Transform> place)
		{
			// Every instance field is copied, private ones too, and lists and arrays get fresh
			// copies. Unity copies only serialized fields, so a private field without
			// SerializeField starts at its default in Unity's copy.
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			if (place != null)
				place(copy.transform);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);
			foreach (Transform t in copy.transform.SelfAndDescendants())
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is Behaviour b)
						Refresh(b);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(original.name);
			go.tag = original.tag;
			go.activeSelfValue = original.activeSelfValue;
			if (original.transform is RectTransform rect)
				go.transform.BecomeRect().sizeDelta = rect.sizeDelta;
			Transform t = go.transform;
			t.localPosition = original.transform.localPosition;
			t.localRotation = original.transform.localRotation;
			t.localScale = original.transform.localScale;
			t.parentValue = parent;
			if (parent != null)
				parent.children.Add(t);
			map[original] = go;
			map[original.transform] = t;
			foreach (Component c in original.components.Skip(1))
			{
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.owner = go;
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in original.transform.children)
				CopyTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour fb)
				((Behaviour)to).isEnabled = fb.enabled; // no Awake before the fields are copied
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(from);
					Object o = value as Object;
					if (!ReferenceEquals(o, null) && map.ContainsKey(o))
						value = map[o];
					else if (value is Array a)
						value = a.Clone();
					else if (value != null && value.GetType().IsGenericType && (value is IList || value is IDictionary))
						value = Activator.CreateInstance(value.GetType(), value);
					f.SetValue(to, value);
				}
		}
	}
}
