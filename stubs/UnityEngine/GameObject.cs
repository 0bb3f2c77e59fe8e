// Stand-in for the Unity engine's GameObject: name, tag, layer, own active flag (as in the engine's 3.x era),
// components looked up by assignability, Find among active live objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_Prefab;
		internal bool m_Kept;
		private Transform m_Transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			EngineHost.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public bool active
		{
			get { return m_Active; }
			set
			{
				m_Active = value;
				if (value)
					EngineHost.AwakeObject(this);
			}
		}

		/// <summary>This object first, then its children.</summary>
		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		#region components

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		internal List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed)
					list.Add(c);
			return list;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (m_Active)
				EngineHost.AwakeObject(this);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					list.Add(c);
			return list.ToArray();
		}

		/// <summary>Depth first, this object first; only active objects count.</summary>
		public Component GetComponentInChildren(Type type)
		{
			if (m_Active)
			{
				Component c = GetComponent(type);
				if ((object)c != null)
					return c;
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				if (child.gameObject.m_Destroyed)
					continue;
				Component c = child.gameObject.GetComponentInChildren(type);
				if ((object)c != null)
					return c;
			}
			return null;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		private void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (m_Destroyed)
				return;
			if (m_Active || includeInactive)
				list.AddRange(GetComponents(type));
			foreach (Transform child in m_Transform.m_Children)
				child.gameObject.CollectInChildren(type, includeInactive, list);
		}

		#endregion

		/// <summary>The first active live scene object with that name, or null.</summary>
		public static GameObject Find(string name)
		{
			// Only exact names match here, unlike Unity, where a name containing '/' is followed
			// as a path through the hierarchy.
			foreach (GameObject go in EngineHost.AllGameObjects())
				if (go.m_Active && go.name == name)
					return go;
			return null;
		}

		internal void MarkDestroyed()
		{
			m_Destroyed = true;
			foreach (Transform child in m_Transform.m_Children)
				child.gameObject.MarkDestroyed();
		}
	}
}
