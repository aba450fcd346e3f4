/*
 * Downloads the server's data or resource list, compares it with the locally saved list, fetches
 * only the bundles whose CN value changed, and then serves individual assets or raw data out of
 * those bundles. LoadAllAssets must finish before LoadResource or LoadData will find any names,
 * because both look names up in AssetInfos. mWaitingAssetsList is a per-bundle request count
 * shared by both loaders. mUsingAssetsList and mUsingWWWList hold the open bundle or WWW for each
 * bundle name. UnloadAssets releases a bundle when its count drops to zero and it is not in
 * mLockAssetsList. ReLoadScene resets the load flags so the next LoadAllAssets runs the whole
 * download again.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

[Serializable]
public class RMSData
{
    private bool mLoadStarted = false; //Load実行中のガード
    private bool mLoadFinished = false; //Loadが終わったかどうかのガード
    private LoadInfo mLoading = new LoadInfo(); //ロード実況中オブジェクト

    /// <summary>
    /// Starts at -1 so TotalProgress reports 0 until LoadAllAssets has counted the bundles to
    /// fetch; after counting it holds the number of distinct bundle names to download.
    /// </summary>
    private float TotalFile = -1; //必要なアセットの合計数
    /// <summary>
    /// Holds the number of bundles saved so far in the current pass, so it never exceeds TotalFile.
    /// </summary>
    private float DownloadFile = 0; //実際にダウンロードする必要があるアセットの合計数
    public EVersionState VersionState { get; set; }

    HashSet<string> mLockAssetsList = new HashSet<string>(); //ブロックするアセット
    Dictionary<string, UsingWWWInfo> mUsingWWWList = new Dictionary<string, UsingWWWInfo>(); //データのために使用される(WWW)
    Dictionary<string, UsingAssetsInfo> mUsingAssetsList = new Dictionary<string, UsingAssetsInfo>(); //リソースのために使用される
    /// <summary>
    /// Counts how many LoadResource/LoadData calls are still using each bundle name; a bundle is
    /// unloaded only when its count reaches 0.
    /// </summary>
    Dictionary<string, int> mWaitingAssetsList = new Dictionary<string, int>(); //将要使用されるアセット

    public AssetInfoList AssetInfos = new AssetInfoList();//データアセットリスト

    /// <summary>
    /// Loadが始まったかを判断
    /// </summary>
    public bool LoadStarted
    {
        get
        {
            return mLoadStarted;
        }
    }

    /// <summary>
    /// Loadが終わったかを判断
    /// </summary>
    public bool LoadFinished
    {
        get
        {
            return mLoadFinished;
        }
    }

    /// <summary>
    /// ダウンロード進度
    /// </summary>
    public float TotalProgress
    {
        get
        {
            // Adds the fraction of finished bundles to the current bundle's partial progress. For
            // example, TotalFile 4, DownloadFile 1 and mLoading.Progress 0.5 give 0.25 + 0.125 =
            // 0.375.
            return TotalFile > 0 ? DownloadFile / TotalFile + mLoading.Progress / TotalFile : 0;
        }
    }
     
    /// <summary>
    /// ファイルパスからサブストリングを取る
    /// </summary>
    public string GetSubString(string path, string chkstr, int kind)
    {
        // With a negative kind this returns the text before the last chkstr; otherwise it skips
        // kind characters past it. For path "a/b/c.txt" with "/", kind -1 gives "a/b" and kind 1
        // gives "c.txt".
        int i = path.LastIndexOf(chkstr);
        // A match at index 0 counts as no match, so it returns an empty string just like a missing
        // chkstr.
        if (i > 0)
        {
            if (kind < 0)
                return path.Substring(0, i);
            else
                return path.Substring(i + kind);
        }
        return string.Empty;
    }

    /// <summary>
    /// データを追加する
    /// </summary>
    public void AddData(string key, AssetInfo data)
    {
        try
        {
            // Duplicate keys keep the first entry and only log a warning.
            if (!AssetInfos.AssetInfos.ContainsKey(key))
                AssetInfos.AssetInfos.Add(key, data);
            else
                Debug.LogWarning("Repeat to add : " + key);
        }
        catch
        {
            Debug.LogError("Add Data Error : " + key);
        }
    }

    /// <summary>
    /// すべてのアセットをロード
    /// </summary>
    public IEnumerator LoadAllAssets(bool isData)
    {
        // A second caller that arrives while a load is running just waits for it. Once a load has
        // finished, a new call runs the whole download again.
        if (mLoadStarted)
        {
            if (!mLoadFinished) //Loadが既に始まっていれば、Loadが完成するまで待つ
            {
                while (!LoadFinished)
                {
                    yield return null;
                }
                yield break;
            }
        }

        // Clears the list before fetching, so lookups by LoadResource/LoadData fail until the
        // server list arrives.
        AssetInfos.AssetInfos.Clear();
        mLoadStarted = true;
        if (isData || !RMSGlobal.IsEditor) //エディタモードでリソース読み込みはしなくていい
        {
            //サーバーからリソース/データリストをダウンロードし、AssetInfosに保存
            var www = new WWW(RMSGlobal.GetServerUrl((isData ? "DataList" : "ResourceList") + ".txt", isData));
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                // If the server request fails, AssetInfos stays empty, and the check below ends
                // the load.
                AssetInfos = JsonConvert.DeserializeObject<AssetInfoList>(www.text);
            }
            www.Dispose();
            www = null;

            //ローカルに保存されているリソース/データリストを読み込み、aLocalAssetInfosに保存
            www = new WWW(RMSGlobal.GetSaveDataUrl(isData ? "DataList" : "ResourceList") + ".txt");
            yield return www;
            AssetInfoList aLocalAssetInfos = null;
            if (string.IsNullOrEmpty(www.error))
            {
                aLocalAssetInfos = JsonConvert.DeserializeObject<AssetInfoList>(www.text);
            }
            // A missing or unreadable local list becomes an empty one, which makes every bundle
            // count as changed.
            if (aLocalAssetInfos == null)
            {
                aLocalAssetInfos = new AssetInfoList();
            }
            www.Dispose();
            www = null;

            if (AssetInfos.AssetInfos.Count == 0)
            {
                Debug.Log("Load RMSData Error");
                mLoadFinished = true;
                yield break;
            }

            //ダウンロード必要なファイルの数を計算
            HashSet<string> aDownloadedAssets = new HashSet<string>();
            // First pass: counts each changed bundle name once. A file needs no download when its
            // key exists locally with the same CN. Several file keys can share one AssetName.
            foreach (var aFileName in AssetInfos.AssetInfos.Keys)
            {
                if (aDownloadedAssets.Contains(AssetInfos.AssetInfos[aFileName].AssetName))
                    continue;
                else
                {
                    if (aLocalAssetInfos.AssetInfos.ContainsKey(aFileName)
                        && AssetInfos.AssetInfos[aFileName].CN == aLocalAssetInfos.AssetInfos[aFileName].CN)
                        continue;
                    else
                        aDownloadedAssets.Add(AssetInfos.AssetInfos[aFileName].AssetName);
                }
            }
            TotalFile = aDownloadedAssets.Count;
            DownloadFile = 0;


            bool saveResourcesVersion = true; //保存されているリソース数が間違ってるか判断するフラグ
            aDownloadedAssets.Clear();
            // Second pass: downloads each changed bundle once. Later keys that share an already
            // downloaded bundle are only recorded in the local list.
            foreach (String aFileName in AssetInfos.AssetInfos.Keys)
            {
                String aAssetName = AssetInfos.AssetInfos[aFileName].AssetName;

                if (aLocalAssetInfos.AssetInfos.ContainsKey(aFileName) && AssetInfos.AssetInfos[aFileName].CN == aLocalAssetInfos.AssetInfos[aFileName].CN) //保存されているリソースババージョン番号一致したらスキップする
                    continue;
                else if (aDownloadedAssets.Contains(aAssetName)) //ダウンロードされたら上書きしてスキップする
                {
                    // Copies the server entry into the local list so the next run sees the
                    // matching CN and skips it.
                    if (!aLocalAssetInfos.AssetInfos.ContainsKey(aFileName))
                        aLocalAssetInfos.AssetInfos.Add(aFileName, AssetInfos.AssetInfos[aFileName]);
                    else
                        aLocalAssetInfos.AssetInfos[aFileName] = AssetInfos.AssetInfos[aFileName];

                    continue;
                }
                else
                {
                    //Sourceのdataパスかまたはassetbundleのパスから読込みする
                    www = new WWW(RMSGlobal.GetServerUrl(aAssetName + (isData ? RMSGlobal.DATA_EXT : RMSGlobal.ASSET_EXT), isData));
                    mLoading.SetInfo(aAssetName, www);
                    yield return www;
 
                    if (string.IsNullOrEmpty(www.error))
                    {
                        //App Data Path(persistentDataPath)に保存する
                        RMSGlobal.SaveFile(www.bytes, aAssetName + (isData ? RMSGlobal.DATA_EXT : RMSGlobal.ASSET_EXT), !isData);

                        if (!aLocalAssetInfos.AssetInfos.ContainsKey(aFileName))
                            aLocalAssetInfos.AssetInfos.Add(aFileName, AssetInfos.AssetInfos[aFileName]);
                        else
                            aLocalAssetInfos.AssetInfos[aFileName] = AssetInfos.AssetInfos[aFileName];
                        aDownloadedAssets.Add(aAssetName);
                    }
                    else
                    {
                        Debug.LogError(string.Format("Save {0} Error : {1}", aAssetName, www.error));
                        // A failed bundle is not added to aDownloadedAssets, so a later key that
                        // shares it tries the download again, and the saved list keeps its old
                        // version.
                        saveResourcesVersion = false;
                    }
                   
                    www.Dispose();
                    www = null;
                    mLoading.Clear();

                    DownloadFile = aDownloadedAssets.Count;

                }
            }

            // The version is copied only when every download succeeded. The per-file entries are
            // saved either way, so successful files are not fetched again.
            if (saveResourcesVersion)
                aLocalAssetInfos.Version = AssetInfos.Version; //保存されているファイルのバージョン番号はサーバーから取ったバージョン番号と一致を保っている

            // Saved with decompression off because this is plain JSON text.
            RMSGlobal.SaveFile(Encoding.Default.GetBytes(JsonConvert.SerializeObject(aLocalAssetInfos, Formatting.Indented)), (isData ? "DataList" : "ResourceList") + ".txt", false);
        }

        Resources.UnloadUnusedAssets();
        mLoadFinished = true;
    }

    /// <summary>
    /// Unity Resourceからロードする
    /// </summary>
    public IEnumerator LoadResource<T>(string name, ResObj resource)
    {
        resource.Obj = null;
        if (RMSGlobal.LoadType == ELoadType.Resource)
        {
            if (!AssetInfos.AssetInfos.ContainsKey(name))
            {
                Debug.LogWarning("Asset Not Found : " + name);
                yield break;
            }
            yield return null;
            // In Resource mode the name maps to a ResPath and loads from the built-in Resources
            // folder with no reference counting.
            resource.Obj = Resources.Load(AssetInfos.AssetInfos[name].ResPath, typeof(T));
        }
        else
        {
            if (!AssetInfos.AssetInfos.ContainsKey(name))
            {
                Debug.LogWarning("Asset Not Found : " + name);
                yield break;
            }

            string aAssetsName = AssetInfos.AssetInfos[name].AssetName;
            // Counts this request before any yield, so a concurrent request cannot unload the
            // bundle while this one is still waiting.
            if (!mWaitingAssetsList.ContainsKey(aAssetsName))
                mWaitingAssetsList.Add(aAssetsName, 0);
            mWaitingAssetsList[aAssetsName]++;
            if (!mUsingAssetsList.ContainsKey(aAssetsName))
                mUsingAssetsList.Add(aAssetsName, new UsingAssetsInfo());

            // New starts a download, Loading waits for another caller's download, and Ok matches
            // no case and goes straight to use.
            switch (mUsingAssetsList[aAssetsName].State)
            {
                //まだ使われていないものは新しくWWWを起動
                case ELoadState.New:
                    {
                        mUsingAssetsList[aAssetsName].State = ELoadState.Loading;
                        var www = new WWW(RMSGlobal.GetUrlPath(aAssetsName, false));
                        yield return www;
                        mUsingAssetsList[aAssetsName].Asset = www.assetBundle;
                        mUsingAssetsList[aAssetsName].State = ELoadState.Ok;
                        www.Dispose();
                        www = null;
                    }
                    break;
                //すでに使われているものなら終了フラグがついているものを待つ                               
                case ELoadState.Loading:
                    while (mUsingAssetsList[aAssetsName].State == ELoadState.Loading)
                    {
                        yield return null;
                    }
                    break;
            }

            // A failed bundle entry is removed when nobody else is waiting, so the next request
            // starts a fresh download.
            if (!mUsingAssetsList[aAssetsName].Asset)
            {
                Debug.LogWarning("Asset Bundle Load Error : " + aAssetsName);
                mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
                if (mWaitingAssetsList[aAssetsName] <= 0)
                    mUsingAssetsList.Remove(aAssetsName);
                yield break;
            }

            // Loads the object from the bundle using the file key as the object name.
            resource.Obj = mUsingAssetsList[aAssetsName].Asset.Load(name, typeof(T));

            mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
            // Locked bundles stay open even at zero count until UnLock releases them.
            if (!mLockAssetsList.Contains(aAssetsName))
            {
                if (mWaitingAssetsList[aAssetsName] <= 0)
                {
                    UnloadAssets(aAssetsName);
                }
            }
        }
    }

    /// <summary>
    /// リソースバイトをロードする
    /// </summary>
    public IEnumerator LoadData(string name, ResBytes resource)
    {
        if (!AssetInfos.AssetInfos.ContainsKey(name))
        {
            Debug.LogWarning("Asset Not Found : " + name);
            yield break;
        }
        string aAssetsName = AssetInfos.AssetInfos[name].AssetName;
        if (!mWaitingAssetsList.ContainsKey(aAssetsName))
            mWaitingAssetsList.Add(aAssetsName, 0);
        mWaitingAssetsList[aAssetsName]++;
        if (!mUsingWWWList.ContainsKey(aAssetsName))
            mUsingWWWList.Add(aAssetsName, new UsingWWWInfo());

        // Same sharing scheme as LoadResource, except the finished WWW is kept so its bytes can be
        // read again by later requests.
        switch (mUsingWWWList[aAssetsName].State)
        {
            //まだ使われていないものは新しくWWWを起動
            case ELoadState.New:
                {
                    mUsingWWWList[aAssetsName].State = ELoadState.Loading;
                    var www = new WWW(RMSGlobal.GetUrlPath(aAssetsName, true));                    
                    yield return www;
                    mUsingWWWList[aAssetsName].www = www;
                    mUsingWWWList[aAssetsName].State = ELoadState.Ok;
                }
                break;
            //すでに使われているものなら終了フラグがついているものを待つ
            case ELoadState.Loading:
                // Waiters poll until the first caller stores the WWW, which happens only after its
                // download completes.
                while (mUsingWWWList[aAssetsName].www == null)
                {
                    yield return null;
                }
                break;
        }

        // On a download error resource.Data is left untouched.
        if (string.IsNullOrEmpty(mUsingWWWList[aAssetsName].www.error))
        {
            resource.Data = mUsingWWWList[aAssetsName].www.bytes;
        }

        mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
        if (!mLockAssetsList.Contains(aAssetsName))
        {
            if (mWaitingAssetsList[aAssetsName] <= 0)
            {
                UnloadAssets(aAssetsName);
            }
        }
    }

    //不要なアセットをアンロードする
    void UnloadAssets(string assetsName)
    {
        if (mUsingAssetsList.ContainsKey(assetsName) && mUsingAssetsList[assetsName].Asset)
        {
            // Unload(false) closes the bundle but keeps objects already loaded from it alive.
            mUsingAssetsList[assetsName].Asset.Unload(false);
            mUsingAssetsList.Remove(assetsName);
        }
        if (mUsingWWWList.ContainsKey(assetsName) && mUsingWWWList[assetsName].www != null)
        {
            mUsingWWWList[assetsName].www.Dispose();
            mUsingWWWList.Remove(assetsName);
        }
    }

    /// <summary>
    /// アンロードをブロックさせる
    /// </summary>
    public void Lock(string assetsName)
    {
        if (!mLockAssetsList.Contains(assetsName))
            mLockAssetsList.Add(assetsName);
    }

    /// <summary>
    /// アンロードを解放する
    /// </summary>
    public void UnLock(string assetsName)
    {
        // Removing a lock unloads that bundle and its WWW straight away through UnloadAssets.
        if (mLockAssetsList.Contains(assetsName))
        {
            mLockAssetsList.Remove(assetsName);
            UnloadAssets(assetsName);
        }
    }

    /// <summary>
    /// シーンをロードする
    /// </summary>
    public IEnumerator ReLoadScene()
    {
        // Resetting both flags makes the next LoadAllAssets do a full download instead of
        // returning early.
        mLoadStarted = false;
        mLoadFinished = false;
        // Runs the three steps in order, and each one finishes before the next starts: load level
        // 1, clear unused data, then load level 0.
        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.LoadLevel(1)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.LoadLevel(0)).coroutine;
    }

}
