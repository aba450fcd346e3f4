// Stand-in for NGUI's EventDelegate: a handler wired in a view ("Component.Method", or {"method": "Component.Method",
// "args": ["path", ...]} for a handler that takes objects of the view), called by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json.Linq;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	// Type name of the handler's component when the view names it instead of a target.
	public string typeName;
	// The object whose view wired this handler; the handler's component is looked up from here.
	public GameObject owner;
	// The arguments the handler is called with, in order.
	public Parameter[] parameters;

	// One argument of a handler: an object of the view.
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
	}

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	// A view entry "TypeName.Method" becomes a handler on that component of the owner or its nearest ancestor;
	// an entry {"method": "TypeName.Method", "args": [...]} also takes the objects at those '/'-paths from the
	// view root ("" = the root) as the handler's arguments.
	public static object FromView(JToken value, GameObject owner)
	{
		JArray args = null;
		if (value is JObject entry)
		{
			args = entry["args"] as JArray;
			value = entry["method"];
		}
		if (value == null || value.Type != JTokenType.String) return null;
		string text = (string)value;
		int dot = text.LastIndexOf('.');
		EventDelegate del = new EventDelegate();
		del.owner = owner;
		if (args != null)
		{
			Transform root = owner.transform;
			while (root.parent != null) root = root.parent;
			del.parameters = new Parameter[args.Count];
			for (int i = 0; i < args.Count; i++)
			{
				string path = (string)args[i];
				Transform t = path.Length == 0 ? root : root.Find(path);
				if (t == null) Debug.LogWarning("View '" + root.name + "': no object at path '" + path + "'");
				del.parameters[i] = new Parameter { obj = t != null ? t.gameObject : null };
			}
		}
		if (dot < 0) del.methodName = text;
		else
		{
			del.typeName = text.Substring(0, dot);
			del.methodName = text.Substring(dot + 1);
		}
		return del;
	}

	// Finds the handler's component on the given object or its nearest ancestor.
	MonoBehaviour Resolve(GameObject from)
	{
		if (string.IsNullOrEmpty(typeName)) return target;
		for (Transform t = from != null ? from.transform : null; t != null; t = t.parent)
		{
			MonoBehaviour mb = t.gameObject.GetComponent(typeName) as MonoBehaviour;
			if (mb != null) return mb;
		}
		return target;
	}

	public void Execute()
	{
		Execute(owner);
	}

	// Calls the handler, looking its component up from the object that fires the event.
	public void Execute(GameObject sender)
	{
		MonoBehaviour mb = Resolve(sender != null ? sender : owner);
		if (mb == null)
		{
			Debug.LogWarning("EventDelegate: no " + (typeName ?? "target") + " for " + methodName);
			return;
		}
		int count = parameters != null ? parameters.Length : 0;
		MethodInfo method = null;
		for (Type t = mb.GetType(); t != null && method == null; t = t.BaseType)
			method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == methodName && m.GetParameters().Length == count);
		if (method == null)
		{
			Debug.LogWarning("EventDelegate: " + mb.GetType().Name + " has no method " + methodName);
			return;
		}
		try
		{
			object[] args = null;
			if (count > 0)
			{
				args = new object[count];
				for (int i = 0; i < count; i++) args[i] = parameters[i] != null && parameters[i].obj ? parameters[i].obj : null;
			}
			method.Invoke(mb, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		Execute(list, null);
	}

	// Calls each handler of the list once; handlers added while it runs wait for the next event.
	public static void Execute(List<EventDelegate> list, GameObject sender)
	{
		if (list == null) return;
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; i++)
			if (copy[i] != null) copy[i].Execute(sender);
	}
}
