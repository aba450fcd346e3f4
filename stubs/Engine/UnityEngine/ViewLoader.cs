// Stand-in for Unity's prefab loading and Object.Instantiate cloning (UnityEngine): a view file (JSON) becomes a
// prefab template outside the scene; Instantiate copies an object tree with its components' serialized fields,
// pointing references inside the tree at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class ViewLoader
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject Load(JObject view, string name)
		{
			List<KeyValuePair<Component, JObject>> made = new List<KeyValuePair<Component, JObject>>();
			GameObject root = Build(view, null, name, made);
			foreach (var p in made) if (p.Value != null) SetFields(p.Key, p.Value, root);
			// This stub fills each public component or GameObject field that is still unset with a
			// new blank child object, unlike Unity, which leaves an unassigned reference null
			// after loading.
			foreach (var p in made) MakeBlanks(p.Key, 0);
			return root;
		}

		static GameObject Build(JObject node, Transform parent, string name, List<KeyValuePair<Component, JObject>> made)
		{
			GameObject go = new GameObject((string)node["name"] ?? name);
			if (parent == null) Scene.MakeTemplate(go); else go.transform.SetParent(parent, false);
			go.mActiveSelf = node["active"] == null || (bool)node["active"];
			if (node["tag"] != null) go.tag = (string)node["tag"];
			if (node["layer"] != null) go.layer = (int)node["layer"];
			if (node["position"] is JArray pos) go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3), null, go);
			if (node["scale"] is JArray scale) go.transform.localScale = (Vector3)Convert(scale, typeof(Vector3), null, go);
			foreach (JObject comp in (node["components"] as JArray ?? new JArray()).OfType<JObject>())
			{
				Type type = TypeFinder.Find((string)comp["type"] ?? "");
				if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogWarning("View '" + go.name + "': unknown component type " + comp["type"]); continue; }
				Component c = type == typeof(Transform) ? go.transform
					: go.mComponents.FirstOrDefault(x => x.GetType() == type && !made.Exists(m => m.Key == x)) ?? go.AddComponent(type);
				made.Add(new KeyValuePair<Component, JObject>(c, comp["fields"] as JObject));
			}
			foreach (JObject child in (node["children"] as JArray ?? new JArray()).OfType<JObject>()) Build(child, go.transform, "GameObject", made);
			return go;
		}

		static void SetFields(Component c, JObject fields, GameObject root)
		{
			foreach (JProperty p in fields.Properties())
			{
				try
				{
					MemberInfo m = FindMember(c.GetType(), p.Name);
					if (m is FieldInfo f) f.SetValue(c, Convert(p.Value, f.FieldType, root, c.gameObject));
					else if (m is PropertyInfo pi) pi.SetValue(c, Convert(p.Value, pi.PropertyType, root, c.gameObject));
					else Debug.LogWarning("View '" + root.name + "': " + c.GetType().Name + " has no field " + p.Name);
				}
				catch (Exception e) { Debug.LogWarning("View '" + root.name + "': " + c.GetType().Name + "." + p.Name + ": " + (e.InnerException ?? e).Message); }
			}
		}

		static MemberInfo FindMember(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Inst);
				if (f != null && !f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) return f;
				PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		static MethodInfo FromViewHook(Type type)
		{
			return type.GetMethod("FromView", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(JToken), typeof(GameObject) }, null);
		}

		internal static object Convert(JToken tok, Type type, GameObject root, GameObject owner)
		{
			MethodInfo hook = FromViewHook(type);
			if (hook != null) return hook.Invoke(null, new object[] { tok, owner });
			if (tok == null || tok.Type == JTokenType.Null) return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				string path = (string)tok;
				Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
				if (t == null) { Debug.LogWarning("View '" + root.name + "': no object at path '" + path + "'"); return null; }
				if (type == typeof(GameObject)) return t.gameObject;
				Component c = t.gameObject.GetComponent(type);
				if (c == null) Debug.LogWarning("View '" + root.name + "': no " + type.Name + " at path '" + path + "'");
				return c;
			}
			if (type.IsArray && tok is JArray arr)
			{
				Type elem = type.GetElementType();
				Array a = Array.CreateInstance(elem, arr.Count);
				for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], elem, root, owner), i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && tok is JArray items)
			{
				Type elem = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JToken item in items) list.Add(Convert(item, elem, root, owner));
				return list;
			}
			if (tok is JArray v)
			{
				float F(int i) { return i < v.Count ? (float)v[i] : 0f; }
				if (type == typeof(Vector2)) return new Vector2(F(0), F(1));
				if (type == typeof(Vector3)) return new Vector3(F(0), F(1), F(2));
				if (type == typeof(Color)) return new Color(F(0), F(1), F(2), v.Count > 3 ? F(3) : 1f);
				if (type == typeof(Rect)) return new Rect(F(0), F(1), F(2), F(3));
			}
			if (type.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(type, (string)tok, true) : Enum.ToObject(type, (long)tok);
			return tok.ToObject(type);
		}

		// Gives each public component-typed field that is still null a blank child object with that component.
		static void MakeBlanks(Component c, int depth)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly || c.mDestroyed) return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type ft = f.FieldType;
				if (!(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) || ft.IsAbstract || f.IsInitOnly) continue;
				if (f.IsDefined(typeof(HideInInspector)) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
				if (f.GetValue(c) is Object o && o) continue;
				GameObject blank = new GameObject(f.Name);
				blank.transform.SetParent(c.transform, false);
				if (ft == typeof(GameObject)) { f.SetValue(c, blank); continue; }
				Component added = ft == typeof(Transform) ? blank.transform : blank.AddComponent(ft);
				f.SetValue(c, added);
				if (depth < 2 && ft != c.GetType()) MakeBlanks(added, depth + 1);
			}
		}
	}

	internal static class Cloner
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Transform parent)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null) { Object copy = original.CloneObject(); copy.name = original.name + "(Clone)"; return copy; }
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> comps = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(srcRoot, null, map, comps);
			root.name = srcRoot.name + "(Clone)";
			foreach (var p in comps) CopyFields(p.Key, p.Value, map, 0);
			root.mTemplate = false;
			if (parent != null) root.transform.SetParent(parent, false); else Scene.AddRoot(root);
			Scene.Refresh(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> comps)
		{
			GameObject dst = new GameObject(src.name);
			if (parent == null) Scene.MakeTemplate(dst); else dst.transform.SetParent(parent, false);
			dst.mActiveSelf = src.mActiveSelf;
			map[src] = dst;
			foreach (Component c in src.mComponents)
			{
				if (c.mDestroyed) continue;
				Component nc = c is Transform ? dst.transform : dst.NewComponent(c.GetType());
				map[c] = nc;
				comps.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			CopyFields(src, dst, map, 0);
			foreach (Transform child in src.transform.mChildren) CloneTree(child.gameObject, dst.transform, map, comps);
			return dst;
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType);
		}
		static bool Serializable(Type t)
		{
			// Every struct passes this test in this stub, unlike Unity, which serializes only its
			// own value types and custom structs marked Serializable.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
			// A one-dimensional array or a list whose elements are themselves arrays or lists
			// passes this check in this stub, unlike Unity, which does not serialize such nested
			// containers.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !IsFramework(t);
		}
		static bool IsFramework(Type t)
		{
			string asm = t.Assembly.GetName().Name;
			return asm.StartsWith("System", StringComparison.Ordinal) || asm == "mscorlib" || asm == "netstandard" || asm == "Newtonsoft.Json";
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Inst))
					if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) return map.TryGetValue(v, out object mapped) ? mapped : v;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return na;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) nl.Add(CopyValue(item, map, depth));
				return nl;
			}
			if (depth > 8 || !Serializable(v.GetType())) return v;
			if (map.TryGetValue(v, out object done)) return done;
			object copy = RuntimeHelpers.GetUninitializedObject(v.GetType());
			map[v] = copy;
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
