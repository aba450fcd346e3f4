// Stand-in for HOTween v1's TweenParms, EaseType and PathType: what a tween moves, how, and what it
// calls at the end.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
	}

	public enum PathType
	{
		Linear,
		Curved,
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, ABSTweenPlugin>> props = new List<KeyValuePair<string, ABSTweenPlugin>>();
		internal EaseType easeType = EaseType.Linear;
		internal TweenDelegate.TweenCallback onComplete;

		// Tweens the property to the end value (a float, Vector2 or Vector3).
		public TweenParms Prop(string p_propName, object p_endVal)
		{
			ABSTweenPlugin plugin = p_endVal as ABSTweenPlugin;
			props.Add(new KeyValuePair<string, ABSTweenPlugin>(p_propName, plugin ?? new PlugValue(p_endVal)));
			return this;
		}

		public TweenParms Prop(string p_propName, ABSTweenPlugin p_plugin)
		{
			props.Add(new KeyValuePair<string, ABSTweenPlugin>(p_propName, p_plugin));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}
	}
}
