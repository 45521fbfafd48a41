// Stand-in for Unity's Object: name, instance id, "null once destroyed" comparisons, Instantiate (clones a
// GameObject hierarchy with its components' fields, remapping references inside the clone), Destroy,
// DontDestroyOnLoad and FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;

		int instanceId = ++nextInstanceId;
		string objectName = "";
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other)
		{
			if (!ReferenceEquals(other, null) && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		/// <summary>
		/// The flag is set on the object's GameObject whether or not it is a root object; Unity
		/// keeps only root objects (and components on them) across scene loads and warns about
		/// others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.m_DontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		// Active objects only, as Unity.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed)
						found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component)
				source = ((Component)original).gameObject;
			if (source == null) {
				Object copy = (Object)memberwiseClone.Invoke(original, null);
				copy.instanceId = ++nextInstanceId;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneStructure(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			clone.name = source.name + "(Clone)";
			Transform t = clone.transform;
			t.m_LocalPosition = placed ? position : source.transform.position;
			t.m_LocalRotation = placed ? rotation : source.transform.rotation;
			Engine.Activate(clone, true);
			return map[original];
		}

		static GameObject CloneStructure(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			map[source] = go;
			map[source.transform] = go.transform;
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_ActiveSelf = source.activeSelf;
			go.transform.m_LocalPosition = source.transform.m_LocalPosition;
			go.transform.m_LocalRotation = source.transform.m_LocalRotation;
			go.transform.m_LocalScale = source.transform.m_LocalScale;
			if (parent != null) {
				go.transform.m_Parent = parent;
				parent.m_Children.Add(go.transform);
			}
			foreach (Component c in source.m_Components)
				if (!(c is Transform) && !c.m_Destroyed)
					map[c] = go.AttachComponent(c.GetType());
			foreach (Transform child in source.transform.m_Children.ToArray())
				if (!child.gameObject.m_Destroyed)
					CloneStructure(child.gameObject, go.transform, map);
			return go;
		}

		static readonly MethodInfo memberwiseClone =
			typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// Copies the fields declared below the engine's own base classes (Behaviour.enabled is copied too), but
		// not delegates and events: the clone starts with its own.
		static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			// Every instance field declared in the game's classes is copied, including private and
			// [NonSerialized] ones, while Unity's Instantiate copies only serialized fields and
			// leaves the others at their initial values.
			for (Type t = source.GetType(); !Engine.IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(target, CloneValue(f.GetValue(source), map, 0));
			if (source is Behaviour)
				((Behaviour)target).m_Enabled = ((Behaviour)source).m_Enabled;
		}

		// Objects inside the clone (and callbacks on them) are remapped; arrays, lists and the game's [Serializable]
		// classes are copied (as Unity's serialization does); anything else is shared.
		static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			if (value is Object) {
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			// A serialized callback (NGUI's EventDelegate) whose target is inside the clone calls the clone's.
			Delegate callback = value as Delegate;
			if (callback != null && callback.Target is Object) {
				Object mapped;
				return map.TryGetValue((Object)callback.Target, out mapped) ? Delegate.CreateDelegate(callback.GetType(), mapped, callback.Method) : value;
			}
			if (depth > 4)
				return value;
			Type type = value.GetType();
			if (type.IsArray && type.GetArrayRank() == 1) {
				var source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(CloneValue(source.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CloneValue(item, map, depth + 1));
				return copy;
			}
			if (type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)
				&& (type.Namespace == null || !type.Namespace.StartsWith("System"))) {
				object copy = memberwiseClone.Invoke(value, null);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CloneValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}
	}
}
