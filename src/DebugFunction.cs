/*
 * Draws four stacked 20-pixel-high labels at the screen's top-left with version and address text,
 * but only while mTurnOn is set.
 */
using UnityEngine;

public class DebugFunction : MonoBehaviour {
	
	private string mDataVersion;
	private string mConnectIP;
	private string mGameVersion = "GameVersion : " + GConst.ReleaseVersion;
	private string mLoadeResource = "ResourceIP : " + RMSGlobal.LoadIP;
	public bool mTurnOn = true;
	
	// Use this for initialization
	void Start () {
		// Disabling the component here stops Unity calling OnGUI until something re-enables it.
		this.enabled=false;
	}

	
	void OnGUI()
	{
		if(mTurnOn)
		{
			GUI.Label (new Rect (0, 0, 500, 20), mGameVersion);
			// Rebuilt every frame so changes show, unlike the two strings fixed at field
			// initialization.
			mDataVersion="DataVersion : " + RMSGlobal.DataVersion;
			GUI.Label (new Rect (0, 20, 500, 20), mDataVersion);
			
			mConnectIP="ConnectIP : " + Singleton<StoreSys>.Inst.ip;
			GUI.Label (new Rect (0, 40, 500, 20), mConnectIP);
			GUI.Label (new Rect (0, 60, 500, 20), mLoadeResource);
		}
	}
	
}
