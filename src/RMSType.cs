using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object loaded through RMS. Obj is null when the load failed.
/// </summary>
public class ResObj
{
    public Object Obj = null;

    /// <summary>
    /// Releases the loaded object.
    /// </summary>
    public void DelObj()
    {
        Obj = null;
    }
}

/// <summary>
/// The bytes of a data file loaded through RMSData. Data is null when the file was not found.
/// </summary>
public class ResBytes
{
    public byte[] Data = null;
}

/// <summary>
/// The download in progress, shown on the loading screen.
/// </summary>
public class LoadInfo
{
    private string mName = string.Empty;
    private WWW mWWW = null;

    public string Name
    {
        get { return mName; }
    }

    /// <summary>
    /// Progress of the current download, 0 to 1; 0 when nothing is downloading.
    /// </summary>
    public float Progress
    {
        get { return mWWW != null ? mWWW.progress : 0; }
    }

    public void SetInfo(string name, WWW www)
    {
        mName = name;
        mWWW = www;
    }

    public void Clear()
    {
        mName = string.Empty;
        mWWW = null;
    }
}

/// <summary>
/// A data file's download shared by every LoadData call for that file.
/// </summary>
public class UsingWWWInfo
{
    public ELoadState State = ELoadState.New;
    public WWW www = null;
}

/// <summary>
/// An asset bundle shared by every LoadResource call for that bundle.
/// </summary>
public class UsingAssetsInfo
{
    public ELoadState State = ELoadState.New;
    public AssetBundle Asset = null;
}

/// <summary>
/// The list of data files or asset bundles (DataList.txt / ResourceList.txt), keyed by the name
/// the game loads them by.
/// </summary>
public class AssetInfoList
{
    public string Version = string.Empty;
    public Dictionary<string, AssetInfo> AssetInfos = new Dictionary<string, AssetInfo>();
}

/// <summary>
/// One entry of an AssetInfoList.
/// </summary>
public class AssetInfo
{
    /// <summary>File name without extension (.bin or .unity3d)</summary>
    public string AssetName = string.Empty;
    /// <summary>Version number of the file; a changed number downloads the file again</summary>
    public int CN = 0;
    /// <summary>Path under Resources, used where assets are not loaded from bundles</summary>
    public string ResPath = string.Empty;
}
