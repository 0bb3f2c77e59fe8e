// Stand-in for the Unity engine's player loop: scenes, frames, message sending, coroutines, destruction and input feed.
// This is the driver that a host program (or a test) uses in place of the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Unscaled seconds per frame.</summary>
		public static float FrameStep = 1f / 30f;

		private static Dictionary<int, KeyValuePair<string, Action>> s_Scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		private static List<GameObject> s_Objects = new List<GameObject>();
		private static List<Object> s_DestroyQueue = new List<Object>();
		private static List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		private static bool s_Building;
		private static int s_PendingIndex = -1;
		private static string s_PendingName;
		private static int s_Frame;
		internal static float s_Time;
		internal static Touch[] s_Touches = new Touch[0];
		private static HashSet<KeyCode> s_KeysPending = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		public static bool QuitRequested { get; private set; }
		public static string LoadedSceneName { get; private set; } = "";

		/// <summary>After a scene's builder ran and Awake was sent, before any Start.</summary>
		public static event Action SceneBuilt;

		#region scenes

		public static void RegisterScene(int index, string name, Action build)
		{
			s_Scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		public static void LoadScene(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in s_Scenes)
			{
				if (s.Value.Key == name)
				{
					LoadScene(s.Key);
					return;
				}
			}
			Debug.LogError("Level '" + name + "' couldn't be loaded because it is not registered.");
		}

		/// <summary>Destroys all objects that are not kept, runs the scene's builder, then sends Awake.</summary>
		public static void LoadScene(int index)
		{
			if (!s_Scenes.ContainsKey(index))
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it is not registered.");
				return;
			}
			foreach (GameObject go in AllGameObjects())
				if ((object)go.transform.m_Parent == null && !go.m_Kept)
					Object.Destroy(go);
			ProcessDestroys();

			LoadedSceneName = s_Scenes[index].Key;
			s_Building = true;
			try
			{
				s_Scenes[index].Value();
			}
			finally
			{
				s_Building = false;
			}
			foreach (GameObject go in AllGameObjects())
				AwakeObject(go);
			if (SceneBuilt != null)
				SceneBuilt();
		}

		internal static void RequestLoad(int index) { s_PendingIndex = index; s_PendingName = null; }
		internal static void RequestLoad(string name) { s_PendingName = name; s_PendingIndex = -1; }

		#endregion

		#region frames

		/// <summary>One frame: Start for new components, FixedUpdate, Update, LateUpdate, then destruction and a pending level load.</summary>
		public static void Step()
		{
			s_Frame++;
			s_Time += Time.deltaTime;
			s_KeysDown = s_KeysPending;
			s_KeysPending = new HashSet<KeyCode>();

			List<MonoBehaviour> frame = new List<MonoBehaviour>();
			foreach (GameObject go in AllGameObjects())
				foreach (Component c in go.LiveComponents())
					if (c is MonoBehaviour && c.m_Awoken)
						frame.Add((MonoBehaviour)c);

			foreach (MonoBehaviour b in frame)
			{
				if (Runnable(b) && !b.m_Started)
				{
					b.m_Started = true;
					Send(b, "Start");
				}
			}
			// FixedUpdate, and with it every WaitForFixedUpdate, runs exactly once per Step
			// whatever FrameStep is. Unity runs it on its own fixed timestep, which can be zero or
			// several times in one frame.
			SendToStarted(frame, "FixedUpdate");
			RunCoroutines(true);
			SendToStarted(frame, "Update");
			RunCoroutines(false);
			SendToStarted(frame, "LateUpdate");

			ProcessDestroys();
			s_KeysDown.Clear();
			if (s_PendingIndex >= 0 || s_PendingName != null)
			{
				int index = s_PendingIndex;
				string name = s_PendingName;
				s_PendingIndex = -1;
				s_PendingName = null;
				if (name != null)
					LoadScene(name);
				else
					LoadScene(index);
			}
		}

		/// <summary>Steps until that much unscaled time has passed.</summary>
		public static void Run(float seconds)
		{
			for (double elapsed = 0; elapsed + 1e-6 < seconds; elapsed += FrameStep)
				Step();
		}

		private static bool Runnable(MonoBehaviour b)
		{
			return !b.IsDead && b.gameObject.m_Active && !b.gameObject.m_Prefab;
		}

		private static void SendToStarted(List<MonoBehaviour> frame, string message)
		{
			foreach (MonoBehaviour b in frame)
				if (b.m_Started && Runnable(b))
					Send(b, message);
		}

		#endregion

		#region objects

		/// <summary>Live scene objects, including inactive and kept ones (not prefabs).</summary>
		public static GameObject[] AllGameObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed)
					list.Add(go);
			return list.ToArray();
		}

		/// <summary>A prefab asset: not in the scene, gets no messages; Instantiate makes live copies.</summary>
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			MakePrefab(go);
			return go;
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static void MakePrefab(GameObject go)
		{
			go.m_Prefab = true;
			s_Objects.Remove(go);
			foreach (Transform child in go.transform.m_Children)
				MakePrefab(child.gameObject);
		}

		/// <summary>Sends Awake to the not yet awoken components of an active live object (deferred while a builder runs).</summary>
		internal static void AwakeObject(GameObject go)
		{
			if (s_Building || go.m_Prefab || !go.m_Active || go.m_Destroyed)
				return;
			foreach (Component c in go.LiveComponents())
			{
				if (!c.m_Awoken && !c.m_Destroyed)
				{
					c.m_Awoken = true;
					Send(c, "Awake");
				}
			}
		}

		internal static void AwakeHierarchy(GameObject go)
		{
			AwakeObject(go);
			foreach (Transform child in go.transform.m_Children.ToArray())
				AwakeHierarchy(child.gameObject);
		}

		internal static void QueueDestroy(Object obj) { s_DestroyQueue.Add(obj); }

		private static void ProcessDestroys()
		{
			while (s_DestroyQueue.Count > 0)
			{
				Object[] queue = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object obj in queue)
				{
					GameObject go = obj as GameObject;
					if ((object)go != null)
					{
						if ((object)go.transform.m_Parent != null)
							go.transform.m_Parent.m_Children.Remove(go.transform);
						Teardown(go);
					}
					else
					{
						Component c = (Component)obj;
						if (c.m_Awoken)
							Send(c, "OnDestroy");
						c.gameObject.m_Components.Remove(c);
					}
				}
			}
		}

		private static void Teardown(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c.m_Awoken)
					Send(c, "OnDestroy");
			s_Objects.Remove(go);
			foreach (Transform child in go.transform.m_Children.ToArray())
				Teardown(child.gameObject);
		}

		/// <summary>Destroys every object including kept ones; time 0, timeScale 1, input and quit flag cleared.</summary>
		public static void Reset()
		{
			foreach (GameObject go in AllGameObjects())
				if ((object)go.transform.m_Parent == null)
					Object.Destroy(go);
			ProcessDestroys();
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_PendingIndex = -1;
			s_PendingName = null;
			s_Frame = 0;
			s_Time = 0f;
			Time.timeScale = 1f;
			s_Touches = new Touch[0];
			s_KeysPending.Clear();
			s_KeysDown.Clear();
			QuitRequested = false;
			LoadedSceneName = "";
		}

		#endregion

		#region application messages and input

		/// <summary>Sends OnApplicationQuit to every awoken script and sets QuitRequested.</summary>
		internal static void Quit()
		{
			QuitRequested = true;
			foreach (GameObject go in AllGameObjects())
				foreach (Component c in go.LiveComponents())
					if (c.m_Awoken)
						Send(c, "OnApplicationQuit");
		}

		/// <summary>What Input.touchCount/GetTouch return until changed.</summary>
		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		/// <summary>Input.GetKeyDown(key) is true during the next frame only.</summary>
		public static void PressKey(KeyCode key) { s_KeysPending.Add(key); }

		#endregion

		#region messages and coroutines

		/// <summary>Calls the most-derived parameterless script method of that name (any access level), logging exceptions as the engine does.</summary>
		internal static void Send(Component c, string message)
		{
			if (!(c is MonoBehaviour))
				return;
			MethodInfo m = FindMessage(c.GetType(), message);
			if (m == null)
				return;
			try
			{
				// A Start declared to return IEnumerator only gives back its routine here, which
				// is dropped, so its body never runs. Unity runs such a Start as a coroutine.
				m.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
		}

		private static MethodInfo FindMessage(Type type, string message)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, message);
			MethodInfo found;
			if (s_Messages.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == message && m.GetParameters().Length == 0)
					{
						found = m;
						break;
					}
				}
			}
			s_Messages[key] = found;
			return found;
		}

		internal static void LogException(Exception e)
		{
			Console.WriteLine("Exception: " + e);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		private static void Advance(Coroutine co)
		{
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				more = false;
			}
			if (!more)
			{
				s_Coroutines.Remove(co);
				return;
			}
			co.m_Wait = co.m_Routine.Current;
			co.m_WaitFrame = s_Frame;
			WaitForSeconds w = co.m_Wait as WaitForSeconds;
			if (w != null)
				co.m_ResumeTime = s_Time + w.m_Seconds;
		}

		/// <summary>Resumes the coroutines due in this phase (after FixedUpdate: WaitForFixedUpdate; after Update: the rest).</summary>
		private static void RunCoroutines(bool fixedPhase)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Owner.IsDead || !co.m_Owner.gameObject.m_Active)
				{
					s_Coroutines.Remove(co);
					continue;
				}
				if (co.m_WaitFrame >= s_Frame)
					continue;
				bool due;
				if (fixedPhase)
					due = co.m_Wait is WaitForFixedUpdate;
				else if (co.m_Wait is WaitForSeconds)
					due = s_Time >= co.m_ResumeTime;
				else
					due = !(co.m_Wait is WaitForFixedUpdate);
				if (due)
					Advance(co);
			}
		}

		#endregion
	}
}
