/*
 * Loads one named resource as soon as it is constructed, then exposes the loaded object and a
 * State that moves from Loading to Ready or Fail.
 */
using System.Collections;
using UnityEngine;

public class ResourceCache<T>
{
    private string Name;
    public EResourceState State;
    public UnityEngine.Object ResourceObject;

    public ResourceCache(string name)
    {
        State = EResourceState.None;
        Name = name;

        CoroutineManager.StartCoroutineEx(Load());
    }

    public IEnumerator Load()
    {
        State = EResourceState.Loading;
		ResObj aRMSObject = new ResObj();
		// Yielding on the inner coroutine waits until loading has filled aRMSObject, so the lines
		// below read its result.
		yield return CoroutineManager.StartCoroutineEx(RMS.Inst.LoadEx<T>(Name, aRMSObject, null)).coroutine;

        ResourceObject = aRMSObject != null ? aRMSObject.Obj : null;
        State = aRMSObject.Obj != null ? EResourceState.Ready : EResourceState.Fail;
    }
}
