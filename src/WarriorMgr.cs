/*
 * Loads warrior model prefabs by look ID through RMS and hands each result to a callback. It also
 * records the requested IDs and clears that record once it holds 20 or more.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WarriorMgr : Singleton<WarriorMgr>
{
    HashSet<ushort> Warriors = new HashSet<ushort>();

    public void GetWarrior(ushort lookID, EndCallback callback, int index = -1)
    {
        CoroutineManager.StartCoroutineEx(GetResources(lookID, callback, index));
    }

    private IEnumerator GetResources(ushort lookID, EndCallback callback, int index)
    {
        if (!Warriors.Contains(lookID))
        {
            Warriors.Add(lookID);
        }

        ResObj aRMSObject = new ResObj();
        // The name is NPC_ plus the ID padded to five digits, so ID 42 loads NPC_00042.
        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<GameObject>("NPC_" + lookID.ToString("00000"), aRMSObject)).coroutine;

        // The callback gets null when the load failed or the object is not a GameObject. DelObj
        // runs right after the callback returns.
        if (callback != null)
            callback(aRMSObject.Obj as GameObject, index);

        aRMSObject.DelObj();
    }

    public void CheckUnload(bool forceUnload = false)
    {
        if(Warriors.Count < 20)
        {
            return;
        }

        Warriors.Clear();
        Resources.UnloadUnusedAssets();
    }

    public delegate void EndCallback(GameObject warrior, int index);
}
