// Stand-in for the engine's runtime: the frame loop, messages (Awake, Start, Update, OnGUI,
// OnDestroy, OnApplicationQuit), Invoke, coroutines, Destroy, scene loading and quitting.
// Engine itself is the host's side of it: the example program builds scenes, runs frames and
// gives input through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float at;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static string levelToLoad;
		static Dictionary<FieldInfo, object> firstValues = new Dictionary<FieldInfo, object>();

		public static int frame { get; private set; }
		public static bool quitting { get; private set; }

		/// <summary>
		/// The scenes by name; a scene's index is its place in this list.
		/// </summary>
		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

		/// <summary>
		/// Takes the object and its children out of the running scene, to be copied by Instantiate.
		/// </summary>
		public static void Prefab(GameObject go)
		{
			objects.Remove(go);
			behaviours.RemoveAll(b => b.gameObject == go);
			foreach (Transform child in go.transform.children) Prefab(child.gameObject);
		}

		public static void Click(Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
			Input.mouseDown = true;
		}

		public static void Press(KeyCode key) { Input.keysDown.Add(key); }

		/// <summary>
		/// A new start of the program: every object goes, the scripts' static fields get their
		/// first values back (an object such as a list comes back new and empty), PlayerPrefs are
		/// read again from their file.
		/// </summary>
		public static void Reset(params Assembly[] scripts)
		{
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			scenes.Clear();
			levelToLoad = null;
			quitting = false;
			frame = 0;
			Time.time = Time.realtimeSinceStartup = 0f;
			Application.loadedLevel = 0;
			GUI.drawn.Clear();
			PlayerPrefs.Load();
			foreach (Type type in scripts.SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition))
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsLiteral || field.IsInitOnly) continue;
					if (!firstValues.TryGetValue(field, out object first)) firstValues[field] = first = field.GetValue(null);
					bool plain = first == null || first is string || first.GetType().IsValueType;
					field.SetValue(null, plain ? first : Activator.CreateInstance(first.GetType(), true));
				}
			}
		}

		public static void LoadScene(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0)
			{
				Debug.Log("Scene '" + name + "' couldn't be loaded");
				return;
			}
			foreach (GameObject go in objects.Where(o => !o.destroyed && !Root(o).keptOnLoad).ToList()) DestroyNow(go);
			Application.loadedLevel = index;
			Application.loadedLevelName = name;
			scenes[index].Value();
		}

		internal static void RequestLoad(string name) { levelToLoad = name; }

		static GameObject Root(GameObject go) { return go.transform.parent == null ? go : Root(go.transform.parent.gameObject); }

		/// <summary>
		/// One frame: waits for the requests in flight, then Start, Update, coroutines, Invoke,
		/// animations, destruction, OnGUI, and a scene load asked for during the frame.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			frame++;
			WWW.WaitForAll();
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Awaken(null);
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (!b.started && Runs(b))
				{
					b.started = true;
					object result = Send(b, "Start");
					if (result is IEnumerator routine) b.StartCoroutine(routine);
				}
			}
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (b.started && Runs(b)) Send(b, "Update");
			}
			foreach (Coroutine co in coroutines.ToList()) Step(co);
			coroutines.RemoveAll(c => c.done);
			foreach (Invocation inv in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(inv);
				if (!inv.target.destroyed) Send(inv.target, inv.method);
			}
			foreach (Animation anim in objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.OfType<Animation>()).ToList())
			{
				anim.Advance(deltaTime);
			}
			foreach (var pending in toDestroy.Where(d => d.Value <= Time.time).ToList())
			{
				toDestroy.Remove(pending);
				DestroyNow(pending.Key);
			}
			GUI.drawn.Clear();
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (b.started && Runs(b)) Send(b, "OnGUI");
			}
			Input.mouseDown = false;
			Input.keysDown.Clear();
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				LoadScene(name);
			}
		}

		/// <summary>
		/// Sends OnApplicationQuit to every object and writes PlayerPrefs; the host's loop ends.
		/// </summary>
		public static void Quit()
		{
			if (quitting) return;
			quitting = true;
			foreach (MonoBehaviour b in behaviours.Where(b => !b.destroyed).ToList()) Send(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		/// <summary>
		/// Awake for every component of an active object that has not had it yet.
		/// </summary>
		internal static void Awaken(GameObject only)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) continue;
				if (only != null && b.gameObject != only) continue;
				b.awoken = true;
				Send(b, "Awake");
			}
		}

		internal static void Step(Coroutine co)
		{
			if (co.done || co.lastFrame == frame) return;
			if (co.owner.destroyed) { co.done = true; return; }
			if (co.waitingOn is WWW www && !www.isDone) return;
			if (co.waitingOn is Coroutine inner && !inner.done) return;
			co.lastFrame = frame;
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
				co.waitingOn = co.routine.Current;
			}
			catch (Exception e)
			{
				co.done = true;
				Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

		/// <summary>
		/// Calls a message of any access declared on the component's class or a base class; an
		/// exception is written to the console and the frame goes on, as in the engine.
		/// </summary>
		internal static object Send(Component target, string message)
		{
			Type type = target.GetType();
			string key = type.FullName + "." + message;
			if (!messages.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				messages[key] = method;
			}
			if (method == null) return null;
			try
			{
				return method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Sends a message to every component of the object, as an animation event does.
		/// </summary>
		internal static void SendMessage(GameObject go, string message)
		{
			foreach (Component c in go.components.ToList()) Send(c, message);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null)) return;
			toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) DestroyNow(c);
				go.destroyed = true;
				go.transform.SetParentLocal(null);
				objects.Remove(go);
				return;
			}
			obj.destroyed = true;
			if (obj is MonoBehaviour b)
			{
				behaviours.Remove(b);
				if (b.awoken) Send(b, "OnDestroy");
			}
		}
	}
}
