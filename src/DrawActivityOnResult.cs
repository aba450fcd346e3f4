/*
 * Callback interface that receives a byte-array result or a cancellation notice.
 */
using UnityEngine;



public interface DrawActivityOnResult{
	void onDrawActivityResult(byte[]result);
	void onDrawActivityCanceled();
}
