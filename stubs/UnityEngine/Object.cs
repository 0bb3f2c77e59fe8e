// Stand-in for the Unity engine's Object: the base of engine objects, with null-on-destroy equality,
// Instantiate (hierarchy clone with reference remapping), Destroy and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		/// <summary>True when destroyed (or, for a component, when its game object is).</summary>
		internal virtual bool IsDead { get { return m_Destroyed; } }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDead; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		#region Destroy, keep, find

		/// <summary>Reads as null at once; removed and sent OnDestroy at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			// Unlike Unity, where a destroyed object still compares as non-null until it is
			// actually removed at the end of the frame.
			if (IsNull(obj))
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
				go.MarkDestroyed();
			else
				obj.m_Destroyed = true;
			EngineHost.QueueDestroy(obj);
		}

		/// <summary>Keeps the root of the object's game object across level loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).gameObject;
			if ((object)go != null)
				go.transform.root.gameObject.m_Kept = true;
		}

		/// <summary>The components of that type on active live objects.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			// Passing GameObject as the type finds nothing here, because only components are
			// gathered; Unity instead returns the active game objects.
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.AllGameObjects())
				if (go.m_Active)
					found.AddRange(go.GetComponents(type));
			return found.ToArray();
		}

		#endregion

		#region Instantiate

		public static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			return Clone(original, src.transform.position, src.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		private static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> pairsSrc = new List<Component>();
			GameObject root = CloneObject(src, null, map, pairsSrc);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;

			foreach (Component sc in pairsSrc)
			{
				Component dc = (Component)map[sc];
				for (Type t = sc.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				{
					// Unity copies only serialized fields, but here every instance field except
					// delegates is copied, including private and unserialized ones. Values such as
					// dictionaries are shared with the source rather than reset.
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (typeof(Delegate).IsAssignableFrom(f.FieldType))
							continue;
						f.SetValue(dc, Remap(f.GetValue(sc), map));
					}
				}
				dc.AfterClone();
			}
			EngineHost.AwakeHierarchy(root);
			return map[original];
		}

		private static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairsSrc)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_Active = src.m_Active;
			Transform st = src.transform, dt = dst.transform;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			if ((object)parent != null)
			{
				dt.m_Parent = parent;
				parent.m_Children.Add(dt);
			}
			map[src] = dst;
			map[st] = dt;
			foreach (Component c in src.LiveComponents())
			{
				if (c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(copy);
				map[c] = copy;
				pairsSrc.Add(c);
			}
			foreach (Transform child in st.m_Children.ToArray())
				if (!child.gameObject.IsDead)
					CloneObject(child.gameObject, dt, map, pairsSrc);
			return dst;
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Array a = value as Array;
			if (a != null)
			{
				Array copy = (Array)a.Clone();
				if (!copy.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType(), value);
				for (int i = 0; i < list.Count; i++)
					if (list[i] is Object)
						list[i] = Remap(list[i], map);
				return list;
			}
			return value;
		}

		#endregion
	}
}
