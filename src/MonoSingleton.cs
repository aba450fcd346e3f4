using UnityEngine;

/// <summary>
/// A component that exists once. The first access to Inst creates a GameObject named after the
/// type, adds the component to it and calls Init. The object stays when
/// another level loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    static T mInst = null;

    protected virtual void Init()
    {

    }

    public static T Inst
    {
        get
        {
            // A destroyed instance compares equal to null, so a new one is made after the scene
            // was cleared.
            if (mInst != null)
                return mInst;
            GameObject aObject = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(aObject);
            mInst = aObject.AddComponent<T>();
            mInst.Init();
            return mInst;
        }
    }
}
