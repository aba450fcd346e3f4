/// <summary>
/// Plays an intro story. Opening stores an optional callback, sets the story text, switches the
/// music, and tweens the label upward from a fixed start over 9.6 seconds by the panel height plus
/// the label's printed height. The first Update after opening fires the animator's StartStory
/// trigger; later frames wait until layer 0 reaches the End state, then close the UI and run the
/// callback once. Skip_OnClick sets StorySkip on the animator, and closing switches the music back
/// to track 1.
/// </summary>
public class UI_Story : UI_Base
{
	private const float PLAY_STORY_TIME = 9.6f;
	private const float STORY_PANEL_H = 280;

	public UILabel Label_Story;
	public TweenPosition mTweenPosition;
	public UnityEngine.Animator mAnimator;

	private StoryCallback mCallback = null;
	private bool mPlayed = false;
	private UnityEngine.Vector3 moveStart = new UnityEngine.Vector3(-270f, -420f, 0f);

	protected override void OnOpenUI(params object[] paramList)
	{
		mCallback = paramList.Length >= 1 ? (StoryCallback)paramList[0] : null;
		mPlayed = false;

		Label_Story.text = Singleton<GString>.Inst[70874u];
		Label_Story.transform.localPosition = moveStart;
		SetTweenPositionMove();
		Singleton<AudioMgr>.Inst.PlayMusic(49);

		base.OnOpenUI(paramList);
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		Singleton<AudioMgr>.Inst.PlayMusic(1);
		return base.OnCloseUI(paramList);
	}

	public void SetTweenPositionMove()
	{
		mTweenPosition.duration = PLAY_STORY_TIME;
		float movey = moveStart.y + STORY_PANEL_H + Label_Story.printedSize.y;
		mTweenPosition.from = new UnityEngine.Vector3(Label_Story.transform.localPosition.x, moveStart.y, Label_Story.transform.localPosition.z);
		mTweenPosition.to = new UnityEngine.Vector3(Label_Story.transform.localPosition.x, movey, Label_Story.transform.localPosition.z);
		mTweenPosition.enabled = true;
		mTweenPosition.ResetToBeginning();
	}

	private void Update()
	{
		if (!mPlayed)
		{
			mAnimator.SetTrigger("StartStory");
			mPlayed = true;
			return;
		}

		if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("End"))
		{
			return;
		}

		MonoSingleton<UIMgr>.Inst.CloseUI<UI_Story>();

		if (mCallback != null)
		{
			mCallback();
			mCallback = null;
		}
	}

	public void Skip_OnClick()
	{
		Singleton<AudioMgr>.Inst.PlaySound(19);
		mAnimator.SetBool("StorySkip", true);
	}
}
