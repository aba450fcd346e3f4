/*
 * Drives the game's boot and its lifecycle on a single scene object. Start keeps the screen awake,
 * plays the logo movie and loads the first UI. It then runs Initialization, which loads strings,
 * data, assets, UI and stages one after another, advancing the static LoadState before each step.
 * Once LoadState reaches Complete, Update ticks the per-frame game systems and Escape can open the
 * exit dialog. Pause and resume handlers tell the server when the player goes idle, and restart
 * the game if the player comes back after the 15-minute deadline.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameMgr : MonoBehaviour
{
	public enum ELoadState
	{
		None,
		Logo,
		FirstUI,
		String,
		Data,
		Assets,
		UI,
		Stage,
		Complete,
	}
	public bool DeletePrefs = false;
	/// <summary>
	/// Static, so other code can read boot progress. Update compares the enum's integer values, so
	/// the declaration order must match the load order, with Complete last.
	/// </summary>
	static public ELoadState LoadState = ELoadState.None;
	IEnumerator Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (DeletePrefs == true)
			PlayerPrefs.DeleteAll();
		LoadState = ELoadState.None;
		transform.localScale = Vector3.one * 0.1953125f;
		LoadState = ELoadState.Logo;
		Handheld.PlayFullScreenMovie("Logo.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
		LoadState = ELoadState.FirstUI;
		// The waiting screen is opened only after this coroutine finishes, because it belongs to
		// the first UI being loaded.
		yield return CoroutineManager.StartCoroutineEx(MonoSingleton<UIMgr>.Inst.LoadFirstUI()).coroutine;
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_Waiting>(EUIWaiting.Data);
		CoroutineManager.StartCoroutineEx(Initialization());
	}

	/// <summary>
	/// A True result reruns the whole of Initialization from the network check; any other result
	/// quits the app.
	/// </summary>
	void RetryCallback(ECheckBoxResult result, object param)
	{
		if (ECheckBoxResult.True == result)
			CoroutineManager.StartCoroutineEx(Initialization());
		else
		{
			Application.Quit();
		}
	}

	IEnumerator Initialization()
	{
		if (Network.player.ipAddress.ToString().Equals("0.0.0.0"))
		{
			MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, "目前偵測不到網路，請連接網路後再點擊重試按鈕開始遊戲", "重試", string.Empty, string.Empty, new CheckBoxCallback(RetryCallback));
			yield break;
		}
		FB.Init(FBInitCallback);

		InMobi.InitInMobi();

		// Each loader is awaited before the next one starts, so later steps can rely on the
		// resources, strings and data loaded before them.
		yield return CoroutineManager.StartCoroutineEx(RMSGlobal.LoadResourcePath()).coroutine;

		LoadState = ELoadState.String;
		yield return CoroutineManager.StartCoroutineEx(Singleton<GString>.Inst.StartLoad()).coroutine;

		yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.CheckVersionState()).coroutine;

		LoadState = ELoadState.Data;
		yield return CoroutineManager.StartCoroutineEx(GData.StartLoad()).coroutine;

		LoadState = ELoadState.Assets;
		yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.StartLoad()).coroutine;

		LoadState = ELoadState.UI;
		yield return CoroutineManager.StartCoroutineEx(MonoSingleton<UIMgr>.Inst.StartLoad()).coroutine;

		LoadState = ELoadState.Stage;
		yield return CoroutineManager.StartCoroutineEx(Singleton<StageMgr>.Inst.StartLoad()).coroutine;

		// LoadState is set to Complete before the welcome UI opens. From this frame on, Update
		// begins ticking the protocol, role, background and time systems.
		LoadState = ELoadState.Complete;
		System.GC.Collect();
		Singleton<TextPreSys>.Inst.CreateTexture();
		MonoSingleton<UIMgr>.Inst.CloseUI<UI_Waiting>(EUIWaiting.Data);
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_Welcome>();
		Singleton<AudioMgr>.Inst.PlayMusic((int)EAudioBGM.Welcome, 0);
		// 初始化內購系統
		Singleton<StoreFacade>.Inst.InitStoreFacade();

	}

	void FBInitCallback()
	{
		// FB.ActivateApp is skipped when the escaped OS description contains either of these
		// substrings.
		if (WWW.EscapeURL(SystemInfo.operatingSystem).Contains("4.0.3") || WWW.EscapeURL(SystemInfo.operatingSystem).Contains("4.0.4"))
		{
			return;
		}
		FB.ActivateApp();
	}

    InMobiSys InMobi = new InMobiSys();

	void Update()
	{
		if ((int)ELoadState.Complete > (int)LoadState)
			return;
		MonoSingleton<GProtocol>.Inst.Update();
		Singleton<GRole>.Inst.Update();
		MonoSingleton<BGMgr>.Inst.Update();
		Singleton<TimeSys>.Inst.Update();
		// GetKey stays true on every frame the key is held, so the dialog open call repeats each
		// of those frames.
		if (Input.GetKey(KeyCode.Escape))
		{
			OpenCloseGameCheckBox();
		}
	}

	void OpenCloseGameCheckBox()
	{
		if (ELoadState.Complete != LoadState)
			return;
		// The exit dialog is not offered on the login or welcome screens, or before the guide has
		// ended.
		if (MonoSingleton<UIMgr>.Inst.Visible<UI_Login>() || MonoSingleton<UIMgr>.Inst.Visible<UI_Welcome>())
			return;
		if (!Singleton<GRole>.Inst.Guide_End)
			return;
		MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, Singleton<GString>.Inst[(uint)ECheckBoxStrID.藉由此紐離開遊戲], Singleton<GString>.Inst[(uint)ETipStrID.Exit], Singleton<GString>.Inst[(uint)ETipStrID.Back], string.Empty, new CheckBoxCallback(CloseGameResult));
	}

	#region Close Game

	public void CloseGameResult(ECheckBoxResult result, object param)
	{
		switch (result)
		{
		case ECheckBoxResult.True:
			// The close message is sent before analytics end and the app quits.
			MonoSingleton<GProtocol>.Inst.SendMsg((int)EC2GChannel.Data, (int)EC2GData.CloseGame, new PacketData(), false);
			Singleton<TalkingDataSys>.Inst.End();
			Application.Quit();
			break;

		case ECheckBoxResult.False:
			MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
			break;
		}
	}

	#endregion

	#region Recover Game

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			SetIdelFifteenMinutes();
			Singleton<TalkingDataSys>.Inst.End();
		}
		else
		{
			// Resuming waits one second in BackToGame before the idle check runs.
			StartCoroutine("BackToGame");
		}
	}

	IEnumerator BackToGame()
	{
		yield return new WaitForSeconds(1);
		JudgeIdelOverFifteenMinutes();
		Singleton<TalkingDataSys>.Inst.Start();

	}

	private DateTime mIdleTime;

	private void SetIdelFifteenMinutes()
	{
		if (!IsPlayingGame()) return;
		// 記錄閒置時間
		mIdleTime = DateTime.Now.AddMinutes(15);
		// 通知Server閒置
		SendFifteenMinutesPacket(true);
	}

	private void JudgeIdelOverFifteenMinutes()
	{
		if (!IsPlayingGame()) return;

		// For example, a pause at minute 0 sets the deadline to minute 15. A resume at minute 20
		// calls RestartGame, while a resume at minute 5 only sends the not-idle packet.
		if (DateTime.Now > mIdleTime)
		{
			// 中斷連線．刷畫面 
			MonoSingleton<GProtocol>.Inst.RestartGame();
		}
		else
		{
			SendFifteenMinutesPacket(false);
		}
	}

	private bool IsPlayingGame()
	{
		// 遊戲是否執行中？ 否 -return
		if (LoadState != ELoadState.Complete ||
			MonoSingleton<UIMgr>.Inst.GetUI<UI_Welcome>().Visible)
			return false;
		return true;
	}

	private void SendFifteenMinutesPacket(bool idle)
	{
		// 通知Server閒置
		PacketData packet = new PacketData();
		// The single bool tells the server whether idling began (true, on pause) or the player
		// returned in time (false, on resume).
		packet.Push(idle);
		MonoSingleton<GProtocol>.Inst.SendMsg((int)EC2GChannel.Data, (int)EC2GData.RestartGame, packet, false);
	}

	#endregion

	void OnDestroy()
	{
		// Finalizes the protocol and ends the analytics session when this object is destroyed.
		MonoSingleton<GProtocol>.Inst.Finalization();
		Singleton<TalkingDataSys>.Inst.End();
	}
}
