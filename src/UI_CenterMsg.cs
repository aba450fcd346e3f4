/*
 * Shows stacked pop-up messages that rise and vanish. Add clones the MessageObj template under the
 * same parent, 50 units below the newest message, and Update ages the messages and moves them up.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CenterMsg : UI_Base {

	public GameObject MessageObj;
	
	public float DisappearTime = 1f;
	
	List<MessageData> mMessageList = new List<MessageData>();
	class MessageData
	{
		public GameObject MessageObj;
		
		public float Time;
		
		public MessageData(GameObject obj)
		{
			MessageObj = obj;
			Time = 0;
		}
	}	

	void Update()
	{
		if(mMessageList.Count > 0)
		{
			for (int i = 0; i < mMessageList.Count; ++i)
			{
                mMessageList[i].Time += Time.deltaTime;
				// The test reads the oldest message's time, so once it expires, or more than three
				// are queued, all messages rise together by 0.5 units per frame.
				if(mMessageList[0].Time > DisappearTime || mMessageList.Count > 3)
				{
					mMessageList[i].MessageObj.transform.localPosition = new Vector3(0 , mMessageList[i].MessageObj.transform.localPosition.y + 0.5f , 0);
				}
			}
			
			// Only the oldest is removed, at most one per frame, after it rises above the
			// template; with the template at y 0, a message at -50 is removed after 101 moving
			// frames.
			if(mMessageList[0].MessageObj.transform.localPosition.y > MessageObj.transform.localPosition.y)
			{
                Destroy(mMessageList[0].MessageObj);
                mMessageList.RemoveAt(0);
			}
		}
	}
	
	public void Add(string text)
	{
		GameObject obj = (GameObject)Instantiate(MessageObj);
		obj.GetComponentInChildren<UILabel>().text = text;
		obj.transform.parent = MessageObj.transform.parent;
		obj.transform.localScale = Vector3.one;
		if(mMessageList.Count > 0)
		{
			obj.transform.localPosition = new Vector3(0 , mMessageList[mMessageList.Count - 1].MessageObj.transform.localPosition.y - 50f , 0);
		}
		else
		{
			obj.transform.localPosition = new Vector3(0 , MessageObj.transform.localPosition.y - 50f , 0);
		}
		mMessageList.Add(new MessageData(obj));
	}
}
