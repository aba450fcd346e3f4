// Stand-in for HOTween v1's Tweener and ABSTweenComponent: one running tween; moves its target's
// properties (by reflection) from their values at the start to the plugins' ends, then calls OnComplete once.
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween.Core
{
	public abstract class ABSTweenComponent
	{
		protected bool mIsComplete;
		protected bool mKilled;

		public bool isComplete { get { return mIsComplete; } }

		// Jumps to the end and calls the end callback.
		public abstract void Complete();

		// Stops the tween where it is, without calling the end callback.
		public abstract void Kill();
	}

	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween
{
	public class Tweener : ABSTweenComponent
	{
		class Prop
		{
			public PropertyInfo property;
			public FieldInfo field;
			public ABSTweenPlugin plugin;
		}

		readonly object mTarget;
		readonly float mDuration;
		readonly TweenDelegate.TweenCallback mOnComplete;
		readonly List<Prop> mProps = new List<Prop>();
		float mElapsed;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			mTarget = target;
			mDuration = duration;
			mOnComplete = parms.onComplete;
			foreach (KeyValuePair<string, ABSTweenPlugin> kv in parms.props)
			{
				Prop p = new Prop();
				p.property = target.GetType().GetProperty(kv.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p.property == null) p.field = target.GetType().GetField(kv.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p.property == null && p.field == null) throw new System.ArgumentException("HOTween: " + target.GetType().Name + " has no property " + kv.Key);
				p.plugin = kv.Value.Clone();
				p.plugin.Startup(Get(p));
				mProps.Add(p);
			}
		}

		object Get(Prop p)
		{
			return p.property != null ? p.property.GetValue(mTarget, null) : p.field.GetValue(mTarget);
		}

		void Set(Prop p, object value)
		{
			if (p.property != null) p.property.SetValue(mTarget, value, null);
			else p.field.SetValue(mTarget, value);
		}

		bool TargetGone
		{
			get
			{
				UnityEngine.Object uo = mTarget as UnityEngine.Object;
				return mTarget == null || (mTarget is UnityEngine.Object && uo == null);
			}
		}

		void Apply(float t)
		{
			for (int i = 0; i < mProps.Count; i++) Set(mProps[i], mProps[i].plugin.Evaluate(t));
		}

		internal void Advance(float dt)
		{
			if (mKilled || mIsComplete) return;
			if (TargetGone)
			{
				Kill();
				return;
			}
			mElapsed += dt;
			if (mDuration > 0f && mElapsed < mDuration) Apply(mElapsed / mDuration);
			else Complete();
		}

		public override void Complete()
		{
			if (mKilled || mIsComplete) return;
			mIsComplete = true;
			HOTween.Remove(this);
			if (!TargetGone) Apply(1f);
			if (mOnComplete != null) mOnComplete();
		}

		public override void Kill()
		{
			mKilled = true;
			HOTween.Remove(this);
		}
	}
}
