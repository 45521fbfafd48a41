// Stand-in for the engine's player loop internals: the live objects, messages sent by reflection (private or
// public, inherited included; an exception is logged and the frame goes on), activation, end-of-frame
// destruction, coroutine scheduling, scene builds with placeholders, and one frame (EngineHost.Step; animations move
// on after Update).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static bool deferring;
		static List<Component> deferred = new List<Component>();
		static float fixedTimeDebt;

		internal static bool IsEngineBase(Type t)
		{
			return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);
		}

		// ---- Types by name (AddComponent(string), bundle assets) ----

		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type found = null;
			if (name == null || typesByName.TryGetValue(name, out found))
				return found;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				found = assembly.GetType(name);
				if (found == null) {
					Type[] types;
					try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) {
							found = t;
							break;
						}
				}
				if (found != null)
					break;
			}
			if (found != null)
				typesByName[name] = found;
			return found;
		}

		// ---- Messages ----

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		// Methods of that name with 0 or 1 parameter, most derived first.
		static MethodInfo[] FindMethods(Type type, string name)
		{
			MethodInfo[] found;
			if (methodCache.TryGetValue((type, name), out found))
				return found;
			var list = new List<MethodInfo>();
			for (Type t = type; !IsEngineBase(t); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
						list.Add(m);
			found = list.ToArray();
			methodCache[(type, name)] = found;
			return found;
		}

		internal static MethodInfo FindMessage(Type type, string name, bool hasValue, object value)
		{
			MethodInfo[] methods = FindMethods(type, name);
			if (hasValue)
				foreach (MethodInfo m in methods) {
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
						return m;
				}
			foreach (MethodInfo m in methods)
				if (m.GetParameters().Length == 0)
					return m;
			return null;
		}

		// Calls the message if the behaviour has it; a returned IEnumerator runs as a coroutine (e.g. IEnumerator Start).
		internal static bool Send(MonoBehaviour mb, string name, bool hasValue = false, object value = null)
		{
			MethodInfo m = FindMessage(mb.GetType(), name, hasValue, value);
			if (m == null)
				return false;
			object result;
			try {
				result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return true;
			}
			if (result is IEnumerator)
				StartCoroutine(mb, (IEnumerator)result, null);
			return true;
		}

		internal static void SendMessage(GameObject go, string name, bool hasValue, object value)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed)
					Send((MonoBehaviour)c, name, hasValue, value);
		}

		// ---- Activation ----

		// A behaviour just added by AddComponent.
		internal static void Added(MonoBehaviour mb)
		{
			if (deferring) {
				mb.m_Deferred = true;
				deferred.Add(mb);
			} else {
				Awaken(mb);
			}
		}

		// Awake (once) then OnEnable, if the behaviour's object is active and the behaviour enabled.
		internal static void Awaken(MonoBehaviour mb)
		{
			if (mb.m_Deferred || mb.m_Destroyed || !mb.gameObject.activeInHierarchy)
				return;
			if (!mb.m_Awoken) {
				mb.m_Awoken = true;
				Send(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) {
				mb.m_EnableCalled = true;
				Send(mb, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_EnableCalled)
				return;
			mb.m_EnableCalled = false;
			Send(mb, "OnDisable");
		}

		// The object (and its children that are active themselves) became active or inactive in the hierarchy,
		// or is a new clone (Instantiate).
		internal static void Activate(GameObject root, bool active)
		{
			var list = new List<GameObject>();
			Collect(root, list, true);
			foreach (GameObject go in list)
				foreach (Component c in go.m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null)
						continue;
					if (active && deferring && !mb.m_Awoken && !mb.m_Deferred) {
						mb.m_Deferred = true;
						deferred.Add(mb);
					} else if (active) {
						Awaken(mb);
					} else {
						Disable(mb);
						StopCoroutines(mb);
					}
				}
		}

		static void Collect(GameObject go, List<GameObject> list, bool activeOnly)
		{
			list.Add(go);
			foreach (Transform child in go.transform.m_Children)
				if (!activeOnly || child.gameObject.m_ActiveSelf)
					Collect(child.gameObject, list, activeOnly);
		}

		// ---- Destruction ----

		internal static void QueueDestroy(Object obj)
		{
			if (obj && !destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		internal static void FlushDestroyQueue()
		{
			while (destroyQueue.Count > 0) {
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in batch)
					DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject)
				DestroyGameObject((GameObject)obj);
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component)
				DestroyComponent((Component)obj);
			else
				obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				Disable(mb);
				if (mb.m_Awoken)
					Send(mb, "OnDestroy");
				StopCoroutines(mb);
			}
			c.m_Destroyed = true;
			c.gameObject.m_Components.Remove(c);
		}

		static void DestroyGameObject(GameObject root)
		{
			var list = new List<GameObject>();
			Collect(root, list, false);
			foreach (GameObject go in list)
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour)
						Disable((MonoBehaviour)c);
			foreach (GameObject go in list)
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken)
						Send((MonoBehaviour)c, "OnDestroy");
			foreach (GameObject go in list) {
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) {
					c.m_Destroyed = true;
					if (c is MonoBehaviour)
						StopCoroutines((MonoBehaviour)c);
				}
				objects.Remove(go);
			}
			Transform parent = root.transform.m_Parent;
			if (parent != null)
				parent.m_Children.Remove(root.transform);
		}

		// ---- Coroutines ----

		enum Phase { Update, Fixed, EndOfFrame }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_MethodName = methodName, m_Routine = routine };
			co.m_Stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
				if (co.m_Owner == (object)owner)
					co.m_Done = true;
		}

		// Runs the coroutine to its next yield; a yielded IEnumerator runs inline until it ends.
		static void Advance(Coroutine co)
		{
			while (!co.m_Done) {
				if (co.m_Owner.m_Destroyed) {
					co.m_Done = true;
					return;
				}
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					co.m_Done = true;
					return;
				}
				if (co.m_Done)
					return;
				if (!moved) {
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
						co.m_Done = true;
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator) {
					co.m_Stack.Push((IEnumerator)yielded);
					continue;
				}
				co.m_Wait = yielded;
				if (yielded is WaitForSeconds)
					co.m_ResumeAt = Time.time + ((WaitForSeconds)yielded).m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			object wait = co.m_Wait;
			if (wait is WaitForFixedUpdate)
				return phase == Phase.Fixed;
			if (wait is WaitForEndOfFrame)
				return phase == Phase.EndOfFrame;
			if (phase != Phase.Update)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= co.m_ResumeAt;
			if (wait is Coroutine)
				return ((Coroutine)wait).m_Done;
			if (wait is IYieldWait)
				return !((IYieldWait)wait).keepWaiting;
			return true;
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.m_Done && Ready(co, phase))
					Advance(co);
			coroutines.RemoveAll(co => co.m_Done);
		}

		// ---- Frame ----

		static void ForEachBehaviour(Action<MonoBehaviour> action)
		{
			foreach (GameObject go in objects.ToArray()) {
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed && mb.m_EnableCalled)
						action(mb);
				}
			}
		}

		static void RunStarts()
		{
			for (int round = 0; round < 10; round++) {
				bool any = false;
				ForEachBehaviour(mb => {
					if (mb.m_Started)
						return;
					mb.m_Started = true;
					any = true;
					Send(mb, "Start");
				});
				if (!any)
					return;
			}
		}

		internal static void Step(float dt)
		{
			WWWRequests.WaitAll(15000);
			Input.SetFrame(EngineHost.TakeTap());
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Application.ProcessLoads(true);
			RunStarts();

			fixedTimeDebt += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			// This loop runs at most 10 fixed steps per frame, and any time still owed beyond one
			// step is then dropped. For example, with dt 0.5 and fixedDeltaTime 0.02, 10 steps use
			// 0.2 and the 0.3 left over is discarded. Unity limits catch-up with
			// Time.maximumDeltaTime instead.
			for (int i = 0; i < 10 && fixedTimeDebt >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f; i++) {
				fixedTimeDebt -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				ForEachBehaviour(mb => { if (mb.m_Started) Send(mb, "FixedUpdate"); });
				RunCoroutines(Phase.Fixed);
			}
			if (fixedTimeDebt > Time.fixedDeltaTime)
				fixedTimeDebt = 0f;
			Time.deltaTime = frameDelta;

			ForEachBehaviour(mb => { if (mb.m_Started) Send(mb, "Update"); });
			RunCoroutines(Phase.Update);
			Animation.Advance(Time.deltaTime);
			ForEachBehaviour(mb => { if (mb.m_Started) Send(mb, "LateUpdate"); });
			// OnGUI gets one call per frame here, after LateUpdate. Unity calls it once per GUI
			// event, at least for layout and repaint, so code that counts OnGUI calls sees fewer
			// calls here.
			ForEachBehaviour(mb => { if (mb.m_Started) Send(mb, "OnGUI"); });
			GUI.ClearClicks();
			RunCoroutines(Phase.EndOfFrame);
			FlushDestroyQueue();
			Application.ProcessLoads(false);
		}

		// ---- Scenes ----

		// Runs a scene's build with Awake/OnEnable deferred, fills the placeholders, then sends Awake+OnEnable in order.
		internal static void BuildScene(Action build)
		{
			bool outer = deferring;
			List<Component> outerList = deferred;
			deferring = true;
			deferred = new List<Component>();
			List<Component> built = deferred;
			try {
				if (build != null)
					build();
			} catch (Exception e) {
				Debug.LogException(e);
			}
			var depth = new Dictionary<Component, int>();
			for (int i = 0; i < built.Count; i++) {
				int d;
				depth.TryGetValue(built[i], out d);
				int before = built.Count;
				if (d < 3 && !built[i].m_Destroyed)
					FillPlaceholders(built[i]);
				for (int j = before; j < built.Count; j++)
					depth[built[j]] = d + 1;
			}
			deferring = outer;
			deferred = outerList;
			foreach (Component c in built)
				if (c is MonoBehaviour)
					((MonoBehaviour)c).m_Deferred = false;
			foreach (Component c in built)
				if (c is MonoBehaviour)
					Awaken((MonoBehaviour)c);
		}

		// Scene placeholders (DESIGN.md "Scenes"): a still-null serialized Component field gets a child GameObject
		// named after the field carrying a new component of that type, a GameObject field an empty child; null
		// arrays and lists become empty, strings "", the game's [Serializable] classes new instances.
		internal static void FillPlaceholders(Component c)
		{
			for (Type t = c.GetType(); !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!IsSerialized(f) || f.GetValue(c) != null)
						continue;
					Type ft = f.FieldType;
					// Unity leaves an unassigned GameObject or Component reference null. Here such
					// a field gets a new child object, so a null check on it that would pass in
					// Unity fails here.
					if (ft == typeof(GameObject)) {
						var child = new GameObject(f.Name);
						child.transform.parent = c.transform;
						f.SetValue(c, child);
					} else if (typeof(Component).IsAssignableFrom(ft)) {
						if (ft.IsAbstract || IsEngineBase(ft) || ft == typeof(MonoBehaviour))
							continue;
						var child = new GameObject(f.Name);
						child.transform.parent = c.transform;
						f.SetValue(c, child.AddComponent(ft));
					} else {
						object value = NewPlainValue(ft, 0);
						if (value != null)
							f.SetValue(c, value);
					}
				}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static object NewPlainValue(Type type, int depth)
		{
			if (type == typeof(string))
				return "";
			if (type.IsArray && type.GetArrayRank() == 1)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			if (depth >= 3 || !type.IsClass || type.IsAbstract || !type.IsSerializable || typeof(Object).IsAssignableFrom(type)
				|| typeof(Delegate).IsAssignableFrom(type) || (type.Namespace != null && type.Namespace.StartsWith("System"))
				|| type.GetConstructor(Type.EmptyTypes) == null)
				return null;
			object instance = Activator.CreateInstance(type);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (IsSerialized(f) && f.GetValue(instance) == null && !typeof(Object).IsAssignableFrom(f.FieldType)) {
					object value = NewPlainValue(f.FieldType, depth + 1);
					if (value != null)
						f.SetValue(instance, value);
				}
			return instance;
		}

		// ---- Reset ----

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.m_Parent == null)
					DestroyNow(go);
			FlushDestroyQueue();
			objects.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			deferring = false;
			deferred = new List<Component>();
			fixedTimeDebt = 0f;
			Time.Reset();
			Input.SetFrame(null);
			Input.SetFrame(null);
		}
	}
}
