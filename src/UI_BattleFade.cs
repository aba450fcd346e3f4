/*
 * Full-screen slide transition on one TweenPosition: it slides in from x 1150 to 0, runs the
 * caller's callback, waits, then slides out to x -1150. FadeFinished uses mFadeIn to choose the
 * next step: first the slide-out coroutine, then closing this UI.
 */
using UnityEngine;
using System.Collections;

public class UI_BattleFade : UI_Base
{

	public TweenPosition FadeTweener;

	FadeInCallback mCallback;
	float mCallbackWait;
	bool mFadeIn;

	protected override void OnOpenUI(object[] paramList)
	{
		// The wait must be a boxed float, because unboxing an int as float throws.
		mCallback = paramList.Length >= 1 ? (FadeInCallback)paramList[0] : null;
		mCallbackWait = paramList.Length >= 2 ? (float)paramList[1] : 0;

		base.OnOpenUI(paramList);

		FadeIn();
	}

	void FadeIn()
	{
		mFadeIn = true;
		FadeTweener.from = new Vector3(1150, 0, 0);
		FadeTweener.to = new Vector3(0, 0, 0);
		FadeTweener.ResetToBeginning();
		FadeTweener.PlayForward();
	}

	IEnumerator FadeOut()
	{
		mFadeIn = false;
		try
		{
			// A throwing callback is only logged, so the slide-out still runs.
			if (mCallback != null)
				mCallback();
		} catch (System.Exception e) { Debug.LogException(e); }

		yield return new WaitForSeconds(mCallbackWait);

		FadeTweener.from = new Vector3(0, 0, 0);
		FadeTweener.to = new Vector3(-1150, 0, 0);
		FadeTweener.ResetToBeginning();
		FadeTweener.PlayForward();
	}

	public void FadeFinished()
	{
		if (mFadeIn)
			CoroutineManager.StartCoroutineEx(FadeOut());
		else
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_BattleFade>();
	}
}
