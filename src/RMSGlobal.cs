/*
 * Builds file and server URLs for bundles and data files, and picks the first place a file exists:
 * the persistent data folder, then StreamingAssets, then the server. It also reads the server's
 * version map into RESOURCES_PATH and DataVersion and flags version mismatches on
 * RMS.Inst.RMSData. It saves, reads, hashes and encrypts files under the persistent data folder.
 * SaveFile and LoadFile refuse any path that resolves outside that folder.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class RMSGlobal
{
	public const string PROJECT_NAME = "TSLegend";
	public const string PROJECT_ADDRESS = "game-assets.example";
	public const string SERVER_PATH = "http://game-assets.example/TSLegend/";
	public const string LoadIP = PROJECT_ADDRESS;//リソースサーバーのアドレス(デバッグ表示用)
	
	public const int MAX_CACHE_NUM = 50;
	public const int MAX_CLEAR_TIME = 1800;

	//リソースパス
	public const string ASSETS_PATH = "Assets/";//Assetパス
	public const string RESOURCELIST_PATH = "ResourceList";//Resourceリスト名
	public const string DATALIST_PATH = "DataList";//Dataリスト名
	public const string DATA_EXT = ".bin";//Data拡張子
	public const string DATA_PATH = "Data/";//Dataパス
	public const string ASSET_EXT = ".unity3d";//Resource拡張子
	public const string ASSETBUNDLE_PATH = "Resources/";//Assetbundleパス
	public const string RESOURCES_ANDROID_DIR = "ResourcesAndroid/";
	public const string RESOURCES_IOS_DIR = "ResourcesIOS/";
	public const string ASSETBUNDLE_TEMP_PATH = "Resources_temp/";//一時利用するAssetbundleパス
	public const string SAVE_BUNBLE_PATH = "Z_AssetsBundleData/";//Bundleデータセーブパス
	public const string SAVE_BUNBLEDATA_PATH = "Z_AssetsBundleData/Bundle/";//BundleデータセーブパスのAssetbundleパス
	public const string SAVE_BUNBLEINFO_PATH = "Z_AssetsBundleData/Txt/";//BundleデータセーブパスのDataなどテキストパス
	public const string RMSDATA_SAVE = "Assets/Z_AssetsBundleData";//テストに使用するAssetbundleパス

	/// <summary>
	/// Filled by LoadResourcePath; while it is empty, GetRMSPath points at the server root.
	/// </summary>
	public static string RESOURCES_PATH = string.Empty;

	/// <summary>
	/// Empty until the first successful version check; later checks compare against it.
	/// </summary>
	public static string DataVersion = string.Empty;

	//ロードタイプ
	//Resource : Unity依存リソースMeta用
	//Asset : Assetbundle用

	//Assetbundle用ロード
	public static bool IsSaveAB = true;//AppDataにセーブするAssetbundle
	public static bool IsUseAstCache = false;//AssetbundleにUnity依存リソースをキャッシュするかどうか
	public static bool IsUseWWWCache = false;//AssetbundleをWWWにキャッシュするかどうか

	//共通
	static readonly byte[] ENCRYPT_KEY = Encoding.ASCII.GetBytes("KEY_HERE");//暗号化用鍵
	static readonly byte[] ENCRYPT_IV = Encoding.ASCII.GetBytes("IV_HERE_");//暗号化用初期化ベクトル

	/// <summary>
	/// エディタのアセットバンドル更新用
	/// </summary>
	public static bool IsEditor
	{
		get
		{
			// Always false here, so LoadType depends only on the platform and LoadAllAssets always
			// downloads resources.
			return false;
		}
	}

	public static string GetRMSPath()
	{
		//ウェブプレイヤーはインターネットのリソースパスの保有と取得の機能を備えて
		string aPath = Application.absoluteURL;
		// In a web build the page URL is cut after its last slash, so "a/b/page.html" becomes
		// "a/b/".
		if (aPath != String.Empty)
		{
			int aIndex = aPath.LastIndexOf("/");
			aPath = aPath.Substring(0, aIndex + 1);
		}
		else
		{
			//独立プレーしたいなら、直にインターネットのリソースパスを設定してください。
			aPath = SERVER_PATH + RESOURCES_PATH;
		}
		return aPath;
	}

	/// <summary>
	/// アセットバンドルはAppDataフォルダにあるかどうかを確認
	/// </summary>
	public static bool ChkSaveDataHaveAB(string name)
	{
		return File.Exists(GetSaveDataPath(name));
	}

	/// <summary>
	/// アセットバンドルはStreamingAssetsフォルダにあるかどうかを確認
	/// </summary>
	public static bool ChkStreamingAssetsHaveAB(string name)
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				return File.Exists(Application.streamingAssetsPath + "/Bundle/" + name);
			case RuntimePlatform.IPhonePlayer:
				return File.Exists(Application.dataPath + "/Raw/Bundle/" + name);
			default:
				return File.Exists(Application.streamingAssetsPath + "/Bundle/" + name);
		}
	}

	public static ELoadType LoadType
	{
		get
		{
			// Only iPhone and Android use bundles; every other platform loads from the built-in
			// Resources folder.
			if (IsEditor)
				return ELoadType.Resource;
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.Android:
					return ELoadType.Asset;
				default:
					return ELoadType.Resource;
			}
		}
	}

	public static IEnumerator LoadResourcePath()
	{
		RESOURCES_PATH = string.Empty;
        // Appending Time.time makes each request URL different, so caches do not return an old
        // copy.
        WWW www = new WWW(RMSGlobal.SERVER_PATH + "ResourcePath.txt?" + Time.time.ToString());

		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			TVersion[] version = JsonConvert.DeserializeObject<TVersion[]>(www.text);
			Dictionary<string, string> aResourcePaths = new Dictionary<string, string>();
			for (int i = 0; i < version.Length; ++i)
			{
				// Maps each executable version to its data folder; a repeated ExeVer makes
				// Dictionary.Add throw.
				aResourcePaths.Add(version[i].ExeVer, version[i].DataVer);
			}
			if (aResourcePaths.ContainsKey("0.01.00"))
				RESOURCES_PATH = aResourcePaths["0.01.00"] + "/";

			CheckVersionState(aResourcePaths);
		}

		// On a failed request RESOURCES_PATH stays empty and no version state is set.
		www.Dispose();
		www = null;

	}

	private static void CheckVersionState(Dictionary<string, string> aResourcePaths)
	{
		// A map without this executable's entry marks a game version error and tells RMS.Inst.
		if (!aResourcePaths.ContainsKey("0.01.00"))
		{
			RMS.Inst.RMSData.VersionState = EVersionState.GameVersionError;
			RMS.Inst.GameVersionError();
			Debug.Log("GameVersionError");
			return;
		}
		string aDataVersion = aResourcePaths["0.01.00"];
		// The first check stores the server's data version; later checks only flag a mismatch and
		// keep the stored value.
		if (string.IsNullOrEmpty(DataVersion))
		{
			RMS.Inst.RMSData.VersionState = EVersionState.Normal;
			DataVersion = aDataVersion;
		}
		else if (!string.Equals(DataVersion, aDataVersion))
		{
			RMS.Inst.RMSData.VersionState = EVersionState.DataVersionError;
			Debug.Log("DataVersionError");
		}
	}

	/// <summary>
	/// ファイルパスを取得
	/// </summary>
	public static string GetUrlPath(string name, bool isData)
	{
		// Adds DATA_EXT for data and ASSET_EXT for bundles before the existence checks, so callers
		// pass bare names.
		name = isData ? name + DATA_EXT : name + ASSET_EXT;

		if (ChkSaveDataHaveAB(name))
		{
			return GetSaveDataUrl(name);
		}
		else if (ChkStreamingAssetsHaveAB(name))
		{
			return GetStreamingAssetsUrl(name);
		}
		else
		{
			return GetServerUrl(name, isData);
		}
	}

	public static string GetServerUrl(string name, bool isData)
	{
		// Data files come from DATA_PATH and every non-data file from RESOURCES_ANDROID_DIR,
		// whatever the platform.
		string direct_dir = ASSETBUNDLE_PATH;
		if (isData)
		{
			direct_dir = DATA_PATH;
		}
		else {
			direct_dir = RESOURCES_ANDROID_DIR;
		}
		return GetRMSPath() + direct_dir + name + "?" + Time.time.ToString();
	}

	public static string GetStreamingAssetsUrl(string name)
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				return Application.streamingAssetsPath + "/Bundle/" + name;
			case RuntimePlatform.IPhonePlayer:
				return "file://" + Application.dataPath + "/Raw/Bundle/" + name;
			default:
				return "file://" + Application.streamingAssetsPath + "/Bundle/" + name;
		}
	}

	public static string GetSaveDataPath(string name)
	{
		return Application.persistentDataPath + "/" + name;
	}

	public static string GetSaveDataUrl(string name)
	{
		string aResult = string.Empty;
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				aResult = "file://" + Application.persistentDataPath + "/" + name;
				break;
			case RuntimePlatform.IPhonePlayer:
				aResult = "file://" + Application.persistentDataPath + "/" + name;
				break;
			default:
				aResult = Application.persistentDataPath + "/" + name;
				// On other platforms, Uri turns the local path into a properly escaped file URI.
				Uri aUri = new Uri(aResult);
				aResult = aUri.AbsoluteUri;
				break;
		}
		return aResult;
	}

	/// <summary>
	/// ファイルを保存
	/// </summary>
	public static void SaveFile(byte[] data, string name, bool deCompress = true)
	{
		// With IsSaveAB off nothing is written, so later GetUrlPath calls fall back to
		// StreamingAssets or the server.
		if (!IsSaveAB)
			return;

		try
		{
			string aPath = GetSaveDataPath(name);
			if (!IsInSaveDataFolder(aPath))
			{
				Debug.LogError("Save " + name + " failed. Invalid path.");
				return;
			}
			// Decompresses before writing, so the stored file is the inflated bundle.
			if (deCompress)
				data = zlibUtils.DeCompress(data, 0, data.Length);
			// FileMode.Create replaces any existing file with the same name.
			using (BinaryWriter aWriter = new BinaryWriter(new FileStream(aPath, FileMode.Create)))
			{
				aWriter.Write(data);
			}
			data = null;
			GC.Collect();
		}
		catch (Exception e)
		{
            Debug.LogError("Save " + name + " failed. " + e.Message);
		}
	}

	/// <summary>
	/// ファイルをロード
	/// </summary>
	public static byte[] LoadFile(string name)
	{
		try
		{
			string aPath = GetSaveDataPath(name);
			if (!IsInSaveDataFolder(aPath))
			{
				Debug.Log(string.Format("Load {0} No Found! Invalid path.", name));
				return null;
			}
			using (FileStream aFS = new FileStream(aPath, FileMode.Open))
			{
				using (BinaryReader reader = new BinaryReader(aFS))
				{
					return reader.ReadBytes((int)aFS.Length);
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log(string.Format("Load {0} No Found! {1}", name, e.Message));
		}

		return null;
	}

	private static bool IsInSaveDataFolder(string path)
	{
		// GetFullPath resolves ".." segments, so a name such as "../x" lands outside the base
		// folder and is rejected.
		string aBase = Path.GetFullPath(GetSaveDataPath(string.Empty));
		return Path.GetFullPath(path).StartsWith(aBase, StringComparison.Ordinal);
	}

	/// <summary>
	/// ファイルのMD5コードを取る
	/// </summary>
	public static string GetFileMD5(string filePath)
	{
		FileStream aFS = new FileStream(filePath, FileMode.Open);
		MD5CryptoServiceProvider aMD5 = new MD5CryptoServiceProvider();

		byte[] computedHash = aMD5.ComputeHash(aFS);
		aFS.Close();
		string aMD5Code = string.Empty;
		for (int i = 0; i < computedHash.Length; i++)
		{
			// Each byte is written as uppercase hex without zero padding, so 0x0A becomes "A" and
			// the result can be shorter than 32 characters.
			aMD5Code += computedHash[i].ToString("X");
		}
		return aMD5Code;
	}

	/// <summary>
	/// データの暗号化
	/// </summary>
	public static byte[] EnCrypt(byte[] data)
	{
		try
		{
			MemoryStream ms = new MemoryStream();
			DESCryptoServiceProvider aDES = new DESCryptoServiceProvider();
			// Uses DES with the class's fixed key and IV, so DeCrypt reverses it; a
			// CryptographicException returns null.
			CryptoStream cs = new CryptoStream(ms, aDES.CreateEncryptor(ENCRYPT_KEY, ENCRYPT_IV), CryptoStreamMode.Write);
			cs.Write(data, 0, data.Length);
			cs.FlushFinalBlock();
			byte[] result = ms.ToArray();
			cs.Close();
			ms.Close();
			return result;
		}
		catch (CryptographicException e)
		{
			Debug.LogError("A Cryptographic error occurred: {0}" + e.Message);
			return null;
		}
	}

	/// <summary>
	/// データの解読
	/// </summary>
	public static byte[] DeCrypt(byte[] data)
	{
		try
		{
			MemoryStream ms = new MemoryStream(data);
			DESCryptoServiceProvider aCSP = new DESCryptoServiceProvider();
			CryptoStream cs = new CryptoStream(ms, aCSP.CreateDecryptor(ENCRYPT_KEY, ENCRYPT_IV), CryptoStreamMode.Read);
			MemoryStream outMs = new MemoryStream();
			// Reads in chunks the size of the input until the stream is empty; the output can be
			// shorter because padding is removed.
			byte[] buffer = new byte[data.Length];
			int read;
			while ((read = cs.Read(buffer, 0, buffer.Length)) > 0)
				outMs.Write(buffer, 0, read);
			byte[] result = outMs.ToArray();
			outMs.Close();
			cs.Close();
			ms.Close();

			return result;
		}
		catch (CryptographicException e)
		{
			Debug.LogError("A Cryptographic error occurred: {0}" + e.Message);
			return null;
		}
	}

	public static byte[] GetBytes<TKey, TValue>(byte[] data)
	{
		Dictionary<TKey, TValue> dict = null;
		using (MemoryStream ms = new MemoryStream(data))
		{
			using (StreamReader reader = new StreamReader(ms, Encoding.UTF8))
			{
				// Parses the bytes as a UTF-8 JSON object, keeps only its values in enumeration
				// order, and passes them to DataPacker.SaveTableData.
				dict = JsonConvert.DeserializeObject<Dictionary<TKey, TValue>>(reader.ReadToEnd());
			}
		}
		List<TValue> aList = new List<TValue>();
		foreach (TValue value in dict.Values)
		{
			aList.Add(value);
		}
		return DataPacker.SaveTableData(aList.ToArray());
	}
}
