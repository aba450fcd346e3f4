using UnityEngine;
using System.Collections;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour. They run on the CoroutineManager object,
/// which is created on first use.
/// </summary>
public class CoroutineManager : MonoSingleton<CoroutineManager>
{
    /// <summary>
    /// A started coroutine. Yielding coroutine waits until the routine has finished.
    /// </summary>
    public class CoroutineHandle
    {
        public Coroutine coroutine;
    }

    protected override void Init()
    {
        gameObject.hideFlags = HideFlags.HideAndDontSave;
    }

    public static CoroutineHandle StartCoroutineEx(IEnumerator routine)
    {
        CoroutineHandle aHandle = new CoroutineHandle();
        aHandle.coroutine = Inst.StartCoroutine(routine);
        return aHandle;
    }
}
