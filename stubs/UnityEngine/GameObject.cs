// Stand-in for Unity's GameObject: active state, tag/layer, components (Add/Get by reflection on the component
// list), Find, SendMessage/BroadcastMessage. The Unity 4 shortcut properties are in ComponentShortcuts.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = (Transform)AttachComponent(typeof(Transform));
			Engine.objects.Add(this);
		}

		/// <summary>
		/// Any string is kept as the tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept as the layer here, while Unity accepts only 0 to 31 and logs an error
		/// for other values.
		/// </summary>
		public int layer { get; set; }
		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = m_Transform.m_Parent;
				return m_ActiveSelf && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy)
				Engine.Activate(this, value);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		// Creates the component without any message (Instantiate and AddComponent build on it).
		internal Component AttachComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract) {
				Debug.LogError("AddComponent: " + componentType + " is not a component type that can be added.");
				return null;
			}
			if (componentType == typeof(Transform))
				return m_Transform;
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
					AddComponent(require.m_Type0);
			Component c = AttachComponent(componentType);
			if (c is MonoBehaviour)
				Engine.Added((MonoBehaviour)c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type type = Engine.FindType(className);
			if (type == null) {
				Debug.LogError("AddComponent: no component class named '" + className + "'.");
				return null;
			}
			return AddComponent(type);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type)
		{
			var found = new List<Component>();
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					found.Add(c);
			return found.ToArray();
		}

		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy))
				return;
			foreach (Component c in go.m_Components)
				if (c is T && !c.m_Destroyed)
					found.Add((T)(object)c);
			foreach (Transform child in go.transform.m_Children)
				CollectInChildren(child.gameObject, includeInactive, found);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent) {
				if (!t.gameObject.activeInHierarchy)
					continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, false, null); }

		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, true, value); }

		public void BroadcastMessage(string methodName) { Broadcast(this, methodName, false, null); }

		public void BroadcastMessage(string methodName, object parameter) { Broadcast(this, methodName, true, parameter); }

		static void Broadcast(GameObject go, string methodName, bool hasValue, object value)
		{
			if (!go.activeInHierarchy)
				return;
			Engine.SendMessage(go, methodName, hasValue, value);
			foreach (Transform child in go.transform.m_Children.ToArray())
				Broadcast(child.gameObject, methodName, hasValue, value);
		}

		// Active objects only; a path "a/b" is looked up from a root object named "a".
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Engine.objects) {
				if (go.m_Destroyed || !go.activeInHierarchy || go.name != parts[0])
					continue;
				if (parts.Length == 1)
					return go;
				Transform found = go.transform.Find(parts[1]);
				if (found != null && found.gameObject.activeInHierarchy)
					return found.gameObject;
			}
			return null;
		}
	}
}
