/*
 * Plays numbered clips from Resources under one shared "AudioController" object, giving each
 * playback its own child GameObject and AudioSource. Child names start with "Music_" or "Sound_",
 * and that prefix is how SwitchMusic and SwitchSound find what to mute. Only one music source is
 * tracked: starting new music fades the previous one out and the new one in. Sounds play once at
 * full volume and are destroyed when their clip ends. Init must have set transform before any play
 * or switch call.
 */
using UnityEngine;
using System.Collections;

public class AudioMgr : Singleton<AudioMgr>
{
	public Transform transform;
	/// <summary>
	/// The last music source started; PlayAudio fades out the one it replaces, and FadeOut then
	/// destroys it.
	/// </summary>
	private AudioSource mCurrentMusic;
	
	protected override void Init()
	{
		// Reuses an existing tagged object if there is one, so every source this class creates
		// shares one parent.
		GameObject audioController = GameObject.FindGameObjectWithTag("AudioController");
		if (audioController == null)
		{
			GameObject go = new GameObject("AudioController");
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.tag = "AudioController";
			transform = go.transform; /* 新建一个传送点 放置音乐*/
		}
		else
		{
			transform = audioController.transform;
		}
	}
	public float PlayMusic(int audioID, float startTime = 0)
	{
		// ID 0 means no music: nothing is loaded and 0 is returned.
		if (audioID == 0) return 0;
		return PlayAudio(audioID, startTime, true);
	}
	
	public void PlaySound(int audioID)
	{
		if (audioID == 0) return;
		PlayAudio(audioID, 0, false);
	}
	
	public void SwitchMusic(bool mute)
	{
		AudioSource[] aAudioSources = transform.GetComponentsInChildren<AudioSource>();
		foreach (AudioSource audioSource in aAudioSources)
		{
			// Matching is by name substring, so any child whose name contains "Music" is affected,
			// not only ones named by PlayAudio.
			if (audioSource.gameObject.name.Contains("Music"))
			{
				audioSource.mute = mute;
			}
		}
	}
	
	public void SwitchSound(bool mute)
	{
		AudioSource[] aAudioSources = transform.GetComponentsInChildren<AudioSource>();
		foreach (AudioSource audioSource in aAudioSources)
		{
			if (audioSource.gameObject.name.Contains("Sound"))
			{
				audioSource.mute = mute;
			}
		}
	}
	
	/* 播放音乐  audioID 音乐池的ID startTime */
	private float PlayAudio(int audioID, float startTime, bool loop)
	{
		float currentMusicTime = 0;
		// The ID is padded to five digits, so ID 42 loads "Audio/Audio_00042".
		AudioClip aAudioClip = Resources.Load<AudioClip>("Audio/Audio_" + audioID.ToString("00000"));
		if (aAudioClip == null) return currentMusicTime;     /* 如果没有这首音乐  则中断 */
		GameObject go = new GameObject((loop? "Music_": "Sound_") + "Audio_" + audioID.ToString("00000"));
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		AudioSource audio = go.AddComponent<AudioSource>();
		audio.mute = loop? !Singleton<GRole>.Inst.GameSetting.EnableMusic: !Singleton<GRole>.Inst.GameSetting.EnableSound; /* 如果是音乐 并且设置里面没有音乐  则mute了  音效同理 */
		/* 根据设置  判断音乐是否是静音 */
		audio.clip = aAudioClip;
		audio.loop = loop;  /* 音乐是否循环播放 */
		audio.time = startTime;  /* 从这个时间开始播放 */
		audio.Play();
		if (loop)
		{
			if (mCurrentMusic != null)
			{
				// Returned to the caller: the playback time of the music being replaced. It stays
				// 0 when no music was playing, and always for sounds.
				currentMusicTime = mCurrentMusic.time;
				CoroutineManager.StartCoroutineEx(FadeOut(mCurrentMusic));
			}
			mCurrentMusic = audio;
			audio.volume = 0;
			CoroutineManager.StartCoroutineEx(FadeIn(audio));  /* 淡入的效果 */
		}
		else   /* 如果是音效的话  在时间到了之后  删除掉 */
		{
			audio.volume = 1;
			GameObject.Destroy(audio.gameObject, aAudioClip.length);
		}
		return currentMusicTime;
	}
	/* 淡入 淡出效果   协同程序 不影响其他部分脚本的执行  非阻塞 */
	private IEnumerator FadeIn(AudioSource audio)
	{
		float count = audio.volume;
		// Volume grows by frame time, so from 0 it reaches 0.5 after about half a second at any
		// frame rate. The loop stops early if the source is destroyed.
		while (audio != null && count < 0.5f)
		{
			count += Time.deltaTime;
			audio.volume = count;  /* 淡入  结束值是固定的  不会随着改变而改变*/
			yield return null;     /* 非阻塞  一帧一次*/
		}
	}
	
	private IEnumerator FadeOut(AudioSource audio)
	{
		float count = audio.volume;
		// Counts down from the current volume, about half a second for faded-in music, then
		// destroys the source's object.
		while (audio != null && count > 0f)
		{
			count -= Time.deltaTime;
			audio.volume = count; 
			yield return null;
		}
		GameObject.Destroy(audio.gameObject);
	}
}
