// Stand-in for the Unity engine's scene objects: Object, GameObject, components, MonoBehaviour
// messages and lifecycle, Transform and RectTransform. A plain stand-in, nothing is rendered; the
// host drives it through EngineHost.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum KeyCode { None, Escape }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj)
		{
			// Unity destroys at the end of the frame and sends OnDisable and OnDestroy; this stub
			// destroys at once and sends neither message.
			if (obj == null) return;
			if (obj is GameObject) ((GameObject)obj).DestroyTree();
			else if (obj is Component) ((Component)obj).gameObject.components.Remove((Component)obj);
			obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			// Unity's Instantiate also takes a component and returns that component on the copy;
			// here anything but a GameObject fails the cast with an InvalidCastException.
			return (T)(Object)GameObject.Clone((GameObject)(Object)original);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Components on the active objects of the scene, in the order they were made.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in GameObject.scene.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is T) found.Add((T)(Object)c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool active = true;

		public string tag = "Untagged";

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			scene.Add(this);
			// In Unity a new GameObject gets a plain Transform; here every object gets a
			// RectTransform, and Clone relies on that cast.
			Attach(new RectTransform());
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool wasActive = activeInHierarchy;
			// Unity sends OnDisable to the enabled scripts when an object goes inactive; this stub
			// sends nothing on deactivation.
			active = value;
			if (!wasActive && activeInHierarchy) Activate();
		}

		// Awakes and enables the scripts of this object and of its active children.
		internal void Activate()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && activeInHierarchy) Wake((MonoBehaviour)c);
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelf) child.gameObject.Activate();
		}

		Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour) EngineHost.behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = Attach((Component)Activator.CreateInstance(type));
			if (activeInHierarchy && c is MonoBehaviour) Wake((MonoBehaviour)c);
			return c;
		}

		// Awake once, then OnEnable on each activation.
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Send(mb, "Awake", null, false);
			}
			if (mb.enabled && !mb.destroyed) Messages.Send(mb, "OnEnable", null, false);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T) found.Add((T)(object)c);
			return found.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			Collect(includeInactive, result);
		}

		void Collect<T>(bool includeInactive, List<T> result)
		{
			if (!includeInactive && !activeInHierarchy) return;
			result.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children)
				child.gameObject.Collect(includeInactive, result);
		}

		public static GameObject Find(string name)
		{
			// Unity's Find also accepts a path with slashes through parents; here only an exact
			// match on the object's own name is found.
			return scene.Find(go => go.name == name && go.activeInHierarchy);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Messages.Deliver(this, methodName, value, value != null, options, false);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Messages.Deliver(this, methodName, null, false, options, true);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Messages.Deliver(this, methodName, parameter, parameter != null, options, true);
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyTree();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			scene.Remove(this);
		}

		// Copies the object with its children and the public and serialized fields of its
		// components; references into the copied tree point at the copies.
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree(original, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				// Unity's serializer makes new copies of nested serializable classes, arrays and
				// lists, and skips readonly and unserializable fields; here each field is copied
				// by reference, so such lists are shared between original and copy.
				for (Type t = pair.Key.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						object value = f.GetValue(pair.Key);
						object mapped;
						f.SetValue(pair.Value, value != null && map.TryGetValue(value, out mapped) ? mapped : value);
					}
				}
				if (pair.Key is Behaviour) ((Behaviour)pair.Value).enabled = ((Behaviour)pair.Key).enabled;
			}
			copy.active = original.active;
			if (copy.activeInHierarchy) copy.Activate();
			return copy;
		}

		static GameObject CloneTree(GameObject original, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.active = false;
			copy.tag = original.tag;
			((RectTransform)original.transform).CopyTo((RectTransform)copy.transform);
			map[original] = copy;
			map[original.transform] = copy.transform;
			for (int i = 1; i < original.components.Count; i++)
				map[original.components[i]] = copy.Attach((Component)Activator.CreateInstance(original.components[i].GetType()));
			foreach (Transform child in original.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.active = child.gameObject.active;
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { gameObject.GetComponentsInChildren(includeInactive, result); }

		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.BroadcastMessage(methodName, parameter, options);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				bool enabling = value && !isEnabled;
				// Unity sends OnDisable when a script is disabled; this stub sends nothing when
				// enabled turns false.
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (enabling && mb != null && mb.awoken && gameObject.activeInHierarchy) Messages.Send(mb, "OnEnable", null, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>
		/// Calls the method of this script by name after the given seconds of scaled time.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			EngineHost.invokes.Add(new EngineHost.PendingInvoke { target = this, methodName = methodName, due = Time.time + time });
		}
	}

	public class Canvas : Behaviour { }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			// Unity sends Awake and OnEnable to a new ScriptableObject; this stub only runs the
			// constructor.
			return new T();
		}
	}

	/// <summary>
	/// Positions are plain translations: a child keeps its offset from its parent. Scale and
	/// rotation are stored, not composed.
	/// </summary>
	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			Vector3 world = position;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = parent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays) position = world;
			if (!wasActive && gameObject.activeInHierarchy) gameObject.Activate();
		}

		public void SetAsLastSibling()
		{
			if (parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Add(this);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }
	}

	/// <summary>
	/// Keeps the values it is given; there is no anchoring maths.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }

		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

		internal void CopyTo(RectTransform to)
		{
			to.localPosition = localPosition;
			to.localScale = localScale;
			to.localRotation = localRotation;
			to.sizeDelta = sizeDelta;
			to.pivot = pivot;
			to.anchorMin = anchorMin;
			to.anchorMax = anchorMax;
			to.offsetMin = offsetMin;
			to.offsetMax = offsetMax;
		}
	}

	static class Messages
	{
		/// <summary>
		/// Calls the named method, public or not, declared on the script's class or a base class,
		/// once; a method without parameters is called without the argument.
		/// </summary>
		internal static bool Send(Component target, string methodName, object argument, bool hasArgument)
		{
			if (!(target is MonoBehaviour)) return false;
			for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo chosen = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					int count = m.GetParameters().Length;
					if (m.Name != methodName || count > 1) continue;
					if (chosen == null || count == (hasArgument ? 1 : 0)) chosen = m;
				}
				if (chosen == null) continue;
				try
				{
					chosen.Invoke(target, chosen.GetParameters().Length == 1 ? new object[] { argument } : null);
				}
				catch (TargetInvocationException e)
				{
					// Unity logs an exception thrown by a message such as Update and goes on; here
					// it propagates to the caller, so the rest of EngineHost.Frame is skipped.
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				return true;
			}
			return false;
		}

		internal static void Deliver(GameObject go, string methodName, object argument, bool hasArgument, SendMessageOptions options, bool toChildren)
		{
			if (!Reach(go, methodName, argument, hasArgument, toChildren) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static bool Reach(GameObject go, string methodName, object argument, bool hasArgument, bool toChildren)
		{
			bool taken = false;
			foreach (Component c in go.components.ToArray())
				taken |= !c.destroyed && Send(c, methodName, argument, hasArgument);
			if (toChildren)
			{
				foreach (Transform child in go.transform.children.ToArray())
					if (child.gameObject.activeInHierarchy) taken |= Reach(child.gameObject, methodName, argument, hasArgument, true);
			}
			return taken;
		}
	}
}
