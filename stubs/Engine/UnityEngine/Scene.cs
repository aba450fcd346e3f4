// Stand-in for the Unity engine's scene and frame loop internals (UnityEngine): the scene roots, lifecycle
// calls by method name (Awake, OnEnable, Start, Update, ...), the 2D physics step after FixedUpdate, animator
// clips, coroutine resumption and end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scene
	{
		internal static readonly List<GameObject> sRoots = new List<GameObject>();
		internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static int sPendingLevel = -1;
		static readonly List<KeyValuePair<Object, float>> sPendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static void AddRoot(GameObject go) { if (!go.mTemplate && !sRoots.Contains(go)) sRoots.Add(go); }
		internal static void RemoveRoot(GameObject go) { sRoots.Remove(go); }
		internal static void MakeTemplate(GameObject go) { sRoots.Remove(go); go.mTemplate = true; }
		internal static bool InScene(GameObject go)
		{
			GameObject root = go.transform.root.gameObject;
			return !root.mTemplate && !root.mDestroyed;
		}
		internal static List<GameObject> AllInScene()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in sRoots.ToArray()) Walk(root.transform, list);
			return list;
		}
		static void Walk(Transform t, List<GameObject> list) { list.Add(t.gameObject); foreach (Transform c in t.mChildren) Walk(c, list); }

		// Brings the components of an object tree in line with its active state: Awake on first activation,
		// OnEnable/OnDisable on changes; deactivation stops the coroutines of its behaviours.
		internal static void Refresh(GameObject go)
		{
			if (go.mDestroyed) return;
			foreach (Component c in go.mComponents.ToArray()) Refresh(c);
			foreach (Transform child in go.transform.mChildren.ToArray()) Refresh(child.gameObject);
		}
		internal static void Refresh(Component c)
		{
			if (c.mDestroyed || c.mGameObject == null) return;
			MonoBehaviour mb = c as MonoBehaviour;
			bool run = c.mGameObject.activeInHierarchy && InScene(c.mGameObject);
			if (run)
			{
				if (!c.mAwoken) { c.mAwoken = true; if (mb != null) Invoke(mb, "Awake", null, false); }
				if (c.mDestroyed || !c.mGameObject.activeInHierarchy) return;
				bool enabled = !(c is Behaviour b) || b.mEnabled;
				if (enabled && !c.mEnableCalled) { c.mEnableCalled = true; if (mb != null) Invoke(mb, "OnEnable", null, false); }
				else if (!enabled && c.mEnableCalled) { c.mEnableCalled = false; if (mb != null) Invoke(mb, "OnDisable", null, false); }
			}
			else
			{
				if (mb != null) StopCoroutines(mb);
				if (c.mEnableCalled) { c.mEnableCalled = false; if (mb != null) Invoke(mb, "OnDisable", null, false); }
			}
		}
		static void StopCoroutines(MonoBehaviour mb) { foreach (Coroutine co in sCoroutines) if (co.mOwner == mb) co.mDone = true; }

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			lock (sMethods)
			{
				if (sMethods.TryGetValue(key, out MethodInfo found)) return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
				}
				if (found == null && argCount == 1) found = FindMethod(type, name, 0);
				sMethods[key] = found;
				return found;
			}
		}

		// Calls a method by name on a behaviour (missing = ignored); an IEnumerator result runs as a coroutine.
		internal static bool Invoke(MonoBehaviour mb, string name, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, withArg ? 1 : 0);
			if (m == null) return false;
			object result;
			try { result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return true; }
			catch (ArgumentException e) { Debug.LogException(e); return true; }
			if (result is IEnumerator routine) mb.StartCoroutine(routine);
			return true;
		}

		static bool Runs(MonoBehaviour mb) { return !mb.mDestroyed && mb.mEnabled && mb.mGameObject.activeInHierarchy && InScene(mb.mGameObject); }

		internal static void Frame()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in AllInScene())
				if (go.activeInHierarchy) foreach (Component c in go.mComponents) if (c is MonoBehaviour mb && mb.mEnabled && mb.mAwoken) list.Add(mb);
			foreach (MonoBehaviour mb in list) if (!mb.mStartCalled && Runs(mb)) { mb.mStartCalled = true; Invoke(mb, "Start", null, false); }
			foreach (MonoBehaviour mb in list) if (mb.mStartCalled && Runs(mb)) Invoke(mb, "FixedUpdate", null, false);
			Physics2D.Simulate(Time.deltaTime);
			// Tweens take their places in the order they were played, so of those ending in one
			// frame the one played first finishes first.
			List<int> tweenSlots = Enumerable.Range(0, list.Count).Where(i => list[i] is UITweener).ToList();
			List<MonoBehaviour> tweens = tweenSlots.Select(i => list[i]).OrderBy(t => ((UITweener)t).mPlayOrder).ToList();
			for (int i = 0; i < tweenSlots.Count; i++) list[tweenSlots[i]] = tweens[i];
			foreach (MonoBehaviour mb in list) if (mb.mStartCalled && Runs(mb)) Invoke(mb, "Update", null, false);
			foreach (GameObject go in AllInScene())
				if (go.activeInHierarchy) foreach (Component c in go.mComponents.ToArray()) if (c is Animator an && an.mEnabled && !an.mDestroyed) an.Tick();
			TickCoroutines(false);
			foreach (MonoBehaviour mb in list) if (mb.mStartCalled && Runs(mb)) Invoke(mb, "LateUpdate", null, false);
			TickCoroutines(true);
			ProcessDestroys();
			if (sPendingLevel >= 0) LoadLevel();
			sCoroutines.RemoveAll(co => co.mDone);
		}

		static void LoadLevel()
		{
			int level = sPendingLevel;
			sPendingLevel = -1;
			foreach (GameObject root in sRoots.ToArray()) if (!root.mKeepOnLoad) DestroyNow(root);
			Application.loadedLevel = level;
			Player.LevelBuilder?.Invoke(level);
			foreach (GameObject go in AllInScene())
				if (go.activeInHierarchy) foreach (Component c in go.mComponents.ToArray())
					if (c is MonoBehaviour mb && !mb.mDestroyed && mb.mAwoken) Invoke(mb, "OnLevelWasLoaded", level, true);
		}

		static void TickCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone) continue;
				MonoBehaviour mb = co.mOwner;
				if (mb.mDestroyed || !mb.mGameObject.activeInHierarchy || !InScene(mb.mGameObject)) { co.mDone = true; continue; }
				if (endOfFrame ? co.mWait is WaitForEndOfFrame : co.Ready) co.Advance();
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			sPendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}
		static void ProcessDestroys()
		{
			List<KeyValuePair<Object, float>> due = sPendingDestroy.Where(p => p.Value <= Time.time).ToList();
			sPendingDestroy.RemoveAll(p => p.Value <= Time.time);
			foreach (var p in due) if (p.Key) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				Transform parent = go.transform.mParent;
				DestroyTree(go);
				if (parent != null) parent.mChildren.Remove(go.transform); else sRoots.Remove(go);
				go.transform.mParent = null;
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c) { DestroyComponent(c); c.mGameObject?.mComponents.Remove(c); }
			else obj.mDestroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			if (go.mDestroyed) return;
			foreach (Transform child in go.transform.mChildren.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.mComponents.ToArray()) DestroyComponent(c);
			go.mDestroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.mDestroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb);
				if (c.mEnableCalled) { c.mEnableCalled = false; Invoke(mb, "OnDisable", null, false); }
				if (c.mAwoken) Invoke(mb, "OnDestroy", null, false);
			}
			c.mDestroyed = true;
		}

		// Drops the whole scene without callbacks; everything in it compares equal to null afterwards.
		internal static void Clear()
		{
			foreach (GameObject go in AllInScene()) { go.mDestroyed = true; foreach (Component c in go.mComponents) c.mDestroyed = true; }
			sRoots.Clear();
			sCoroutines.Clear();
			sPendingDestroy.Clear();
			sPendingLevel = -1;
		}
	}
}
