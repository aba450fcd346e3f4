// Stand-in for the Unity engine's MonoBehaviour and coroutines (UnityEngine): scripts whose Awake, OnEnable,
// Start, Update... are called by name by the frame loop, and coroutines resumed once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A coroutine runs to its first yield at once and is then kept in Scene.sCoroutines, where
	/// Ready decides when Advance resumes it, and a finished one resumes its waiters; stopping only
	/// sets mDone, and Invoke and InvokeRepeating are coroutines tagged with a prefixed method name
	/// so that CancelInvoke can find them.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			Coroutine co = new Coroutine(this, routine);
			if (mDestroyed || mGameObject == null || !mGameObject.activeInHierarchy || !Scene.InScene(mGameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				co.mDone = co.mFinished = true;
				return co;
			}
			Scene.sCoroutines.Add(co);
			co.Advance();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Scene.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			Coroutine co = StartCoroutine(r as IEnumerator);
			if (co != null) co.mMethodName = methodName;
			return co;
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine co in Scene.sCoroutines) if (co.mOwner == this && co.mMethodName == methodName) co.mDone = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine co in Scene.sCoroutines) if (co.mOwner == this && co.mRoutine == routine) co.mDone = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.mOwner == this) routine.mDone = true; }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Coroutine co = StartCoroutine(InvokeLater(methodName, time, repeatRate));
			if (co != null) co.mMethodName = "\0Invoke:" + methodName;
		}
		IEnumerator InvokeLater(string methodName, float time, float repeat)
		{
			yield return new WaitForSeconds(time);
			do
			{
				Scene.Invoke(this, methodName, null, false);
				if (repeat >= 0f) yield return new WaitForSeconds(repeat);
			} while (repeat >= 0f);
		}
		public void CancelInvoke() { foreach (Coroutine co in Scene.sCoroutines) if (co.mOwner == this && co.mMethodName != null && co.mMethodName.StartsWith("\0Invoke:", StringComparison.Ordinal)) co.mDone = true; }
		public void CancelInvoke(string methodName) { StopCoroutine("\0Invoke:" + methodName); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority { get; set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour mOwner;
		internal readonly IEnumerator mRoutine;
		internal string mMethodName;
		internal bool mDone, mFinished;
		internal object mWait;
		internal float mWaitUntil;
		internal int mYieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mRoutine = routine; }

		// Whether the current wait is over (end-of-frame waits are resumed by the frame loop itself).
		internal bool Ready
		{
			get
			{
				object w = mWait;
				if (w == null) return Time.frameCount > mYieldFrame;
				if (w is WaitForSeconds) return Time.frameCount > mYieldFrame && Time.time >= mWaitUntil;
				if (w is WaitForEndOfFrame) return false;
				if (w is Coroutine c) return c.mFinished;
				if (w is WWW www) return www.isDone;
				if (w is AsyncOperation op) return op.isDone;
				return Time.frameCount > mYieldFrame;
			}
		}

		internal void Advance()
		{
			if (mDone) return;
			bool more;
			try { more = mRoutine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more)
			{
				// Coroutines waiting for this one go on at once.
				mDone = mFinished = true;
				foreach (Coroutine co in Scene.sCoroutines.ToArray())
					if (co.mWait == this && !co.mDone && co.mOwner && co.mOwner.gameObject.activeInHierarchy) co.Advance();
				return;
			}
			mWait = mRoutine.Current;
			mYieldFrame = Time.frameCount;
			if (mWait is WaitForSeconds ws) mWaitUntil = Time.time + ws.mSeconds;
		}
	}
}
