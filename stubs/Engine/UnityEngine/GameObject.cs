// Stand-in for the Unity engine's GameObject (UnityEngine): a named node of the scene with a Transform,
// an active flag, tag, layer and components found by type or type name; SendMessage by method name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		[SerializeField] internal bool mActiveSelf = true;
		internal bool mTemplate, mKeepOnLoad;
		[SerializeField] string mTag = "Untagged";
		[SerializeField] int mLayer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			mTransform = (Transform)NewComponent(typeof(Transform));
			Scene.AddRoot(this);
			foreach (Type t in components) AddComponent(t);
		}

		internal Component NewComponent(Type type)
		{
			GameObject prev = Component.sConstructingFor;
			Component.sConstructingFor = this;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.mGameObject = this;
				mComponents.Add(c);
				return c;
			}
			finally { Component.sConstructingFor = prev; }
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return mTag; } set { mTag = value; } }
		public int layer { get { return mLayer; } set { mLayer = value; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get { for (Transform t = mTransform; t != null; t = t.mParent) if (!t.mGameObject.mActiveSelf) return false; return true; }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (mActiveSelf == value || mDestroyed) return;
			mActiveSelf = value;
			Scene.Refresh(this);
		}
		public bool CompareTag(string tag) { return mTag == tag; }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform) && mTransform != null) return mTransform;
			Component c = NewComponent(componentType);
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Scene.Refresh(c);
			return c;
		}
		public Component AddComponent(string className) { return AddComponent(TypeFinder.Find(className)); }

		internal IEnumerable<Component> Live { get { return mComponents.Where(c => !c.mDestroyed); } }
		public Component GetComponent(Type type) { return Live.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in Live)
				for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
					if (t.Name == type || t.FullName == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return Live.Where(c => type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return Live.OfType<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents(type));
			foreach (Transform child in go.mTransform.mChildren.ToArray()) Collect(child.mGameObject, type, includeInactive, list);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = mTransform; t != null; t = t.mParent) { Component c = t.mGameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName) { Send(methodName, null, false); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true); }
		void Send(string methodName, object value, bool withArg)
		{
			foreach (Component c in mComponents.ToArray())
				if (c is MonoBehaviour mb && !c.mDestroyed) Scene.Invoke(mb, methodName, value, withArg);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			Send(methodName, parameter, true);
			foreach (Transform child in mTransform.mChildren.ToArray()) child.mGameObject.BroadcastMessage(methodName, parameter, options);
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Scene.AllInScene().Where(g => g.mTag == tag && g.activeInHierarchy).ToArray();
		}
		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				GameObject g = Player.Find(name.TrimStart('/'));
				return g != null && g.activeInHierarchy ? g : null;
			}
			return Scene.AllInScene().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	// Finds a type by simple name (nested types as Outer+Inner) in every loaded assembly.
	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> sCache = new Dictionary<string, Type>();
		public static Type Find(string name)
		{
			lock (sCache)
			{
				if (sCache.TryGetValue(name, out Type found)) return found;
				try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					foreach (Type t in types)
					{
						string simple = t.FullName?.Substring(t.Namespace == null ? 0 : t.Namespace.Length + 1);
						if (simple == name || t.FullName == name) { found = t; break; }
					}
					if (found != null) break;
				}
				if (found != null) sCache[name] = found;
				return found;
			}
		}
	}
}
