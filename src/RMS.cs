using UnityEngine;
using System.Collections;

/// <summary>
/// Resource management: the version check at start-up, the download of the asset bundles and
/// loading objects out of them. The data tables use GData's own RMSData.
/// </summary>
public class RMS : Singleton<RMS>
{
    //您的帳號目前正在使用中。
    const string DoubleLoginMsg = "您的帳號目前正在使用中。";

    RMSData mRMSData = new RMSData();

    public RMSData RMSData
    {
        get { return mRMSData; }
    }

    /// <summary>
    /// Loading screen text while the asset bundles download.
    /// </summary>
    public string LoadText
    {
        get
        {
            return mRMSData.TotalProgress != 0 ? Singleton<GString>.Inst[60492u] : Singleton<GString>.Inst[60493u];
        }
    }

    public float LoadProgress
    {
        get { return mRMSData.TotalProgress; }
    }

    /// <summary>
    /// On a version error the dialog is shown and the coroutine never ends, so the start-up does
    /// not go on; confirming the dialog quits the game.
    /// </summary>
    public IEnumerator CheckVersionState()
    {
        switch (mRMSData.VersionState)
        {
            case EVersionState.GameVersionError:
                // LoadResourcePath has already opened the dialog.
                if (!MonoSingleton<UIMgr>.Inst.Visible<UI_CheckBox>())
                    GameVersionError();
                break;
            case EVersionState.DataVersionError:
                DataVersionError();
                break;
            default:
                yield break;
        }

        while (true)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Downloads the resource list and the changed asset bundles, once.
    /// </summary>
    public IEnumerator StartLoad()
    {
        if (!mRMSData.LoadStarted)
        {
            yield return CoroutineManager.StartCoroutineEx(mRMSData.LoadAllAssets(false)).coroutine;
        }

        while (!mRMSData.LoadFinished)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Loads the object named name into resource once the asset bundles are downloaded. The
    /// callback, when given, gets resource after the load.
    /// </summary>
    public IEnumerator LoadEx<T>(string name, ResObj resource, System.Action<ResObj> callback = null)
    {
        while (!mRMSData.LoadFinished)
        {
            yield return null;
        }
        yield return CoroutineManager.StartCoroutineEx(mRMSData.LoadResource<T>(name, resource)).coroutine;

        if (callback != null)
            callback(resource);
    }

    /// <summary>
    /// Keeps the bundle loaded between loads until DelRMSLock.
    /// </summary>
    public void AddRMSLock(string key)
    {
        mRMSData.Lock(key);
    }

    public void DelRMSLock(string key)
    {
        mRMSData.UnLock(key);
    }

    public void GameVersionError()
    {
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, GString.GameVersionError, GString.Determine, string.Empty, string.Empty, new CheckBoxCallback(QuitCallback));
    }

    public void DataVersionError()
    {
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, GString.DataVersionError, GString.Determine, string.Empty, string.Empty, new CheckBoxCallback(QuitCallback));
    }

    public void DoubleLogin()
    {
        MonoSingleton<UIMgr>.Inst.OpenUI<UI_CheckBox>(string.Empty, string.Empty, DoubleLoginMsg, GString.Determine, string.Empty, string.Empty, new CheckBoxCallback(CloseCallback));
    }

    void QuitCallback(ECheckBoxResult result, object param)
    {
        if (ECheckBoxResult.True == result)
            Application.Quit();
    }

    void CloseCallback(ECheckBoxResult result, object param)
    {
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_CheckBox>();
    }

    public IEnumerator LoadLevel(int level)
    {
        Application.LoadLevel(level);
        yield return null;
    }

    /// <summary>
    /// Frees the assets nothing uses any more.
    /// </summary>
    public IEnumerator ClearUnUseData()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        yield return null;
    }
}
