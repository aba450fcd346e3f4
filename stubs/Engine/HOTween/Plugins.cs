// Stand-in for HOTween v1's tween plugins: PlugVector3Path (a path through Vector3 points, from the
// start value on, at even speed) and the plain end-value plugin behind TweenParms.Prop(name, value).
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public abstract class ABSTweenPlugin
	{
		internal abstract ABSTweenPlugin Clone();

		// Takes the property's value at the start of the tween.
		internal abstract void Startup(object startValue);

		// The property's value at t (0 = start, 1 = end).
		internal abstract object Evaluate(float t);
	}

	internal class PlugValue : ABSTweenPlugin
	{
		readonly object mEnd;
		object mStart;

		public PlugValue(object end) { mEnd = end; }

		internal override ABSTweenPlugin Clone() { return new PlugValue(mEnd); }

		internal override void Startup(object startValue) { mStart = startValue; }

		internal override object Evaluate(float t)
		{
			if (mEnd is Vector3)
			{
				Vector3 a = (Vector3)mStart, b = (Vector3)mEnd;
				return a + (b - a) * t;
			}
			if (mEnd is Vector2)
			{
				Vector2 a = (Vector2)mStart, b = (Vector2)mEnd;
				return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
			}
			float fa = System.Convert.ToSingle(mStart), fb = System.Convert.ToSingle(mEnd);
			return System.Convert.ChangeType(fa + (fb - fa) * t, mStart.GetType());
		}
	}

	public class PlugVector3Path : ABSTweenPlugin
	{
		readonly Vector3[] mPath;
		readonly PathType mPathType;
		List<Vector3> mPoints;
		float[] mLengths;
		float mTotal;

		public PlugVector3Path(Vector3[] p_path, PathType p_type)
		{
			mPath = p_path;
			mPathType = p_type;
		}

		internal override ABSTweenPlugin Clone() { return new PlugVector3Path(mPath, mPathType); }

		// The path runs from the start value through the given points (a first point equal to the start is skipped).
		internal override void Startup(object startValue)
		{
			Vector3 start = (Vector3)startValue;
			mPoints = new List<Vector3>();
			mPoints.Add(start);
			for (int i = 0; i < mPath.Length; i++)
				if (i > 0 || mPath[i] != start) mPoints.Add(mPath[i]);
			mLengths = new float[mPoints.Count];
			mTotal = 0f;
			for (int i = 1; i < mPoints.Count; i++)
			{
				mTotal += (mPoints[i] - mPoints[i - 1]).magnitude;
				mLengths[i] = mTotal;
			}
		}

		internal override object Evaluate(float t)
		{
			if (mPoints.Count == 1) return mPoints[0];
			if (t >= 1f) return mPoints[mPoints.Count - 1];
			if (mTotal <= 0f)
			{
				int index = (int)(t * (mPoints.Count - 1));
				return mPoints[index];
			}
			float d = t * mTotal;
			int seg = 1;
			while (seg < mPoints.Count - 1 && mLengths[seg] < d) seg++;
			float len = mLengths[seg] - mLengths[seg - 1];
			float u = len > 0f ? (d - mLengths[seg - 1]) / len : 1f;
			return mPoints[seg - 1] + (mPoints[seg] - mPoints[seg - 1]) * u;
		}
	}
}
