// Stand-in for HOTween v1's HOTween: starts tweens of a target's properties and advances them every
// frame from a hidden host object (created on first use) with the game's frame time.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween : MonoBehaviour
	{
		static HOTween sHost;
		static readonly List<Tweener> sTweens = new List<Tweener>();

		// Tweens the named properties of the target to the values in the parameters over p_duration seconds.
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			EnsureHost();
			Tweener tweener = new Tweener(p_target, p_duration, p_parms);
			sTweens.Add(tweener);
			return tweener;
		}

		static void EnsureHost()
		{
			if (sHost != null) return;
			sTweens.Clear();
			GameObject go = new GameObject("HOTween");
			go.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(go);
			sHost = go.AddComponent<HOTween>();
		}

		internal static void Remove(Tweener tweener)
		{
			sTweens.Remove(tweener);
		}

		protected void Update()
		{
			if (sHost != this) return;
			float dt = Time.deltaTime;
			Tweener[] running = sTweens.ToArray();
			for (int i = 0; i < running.Length; i++) running[i].Advance(dt);
		}
	}
}
