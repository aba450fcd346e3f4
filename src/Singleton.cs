/*
 * Gives each subclass one lazily created shared instance: the first Inst call constructs it and
 * runs Init once. DestroyInst runs OnDestoryInst and clears the instance, so the next Inst builds
 * a fresh one.
 */
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Timers;
using UnityEngine;


public class Singleton<T> where T : Singleton<T>, new()
{
    static T mInst = null;
    protected virtual void Init()
    {

    }

    protected virtual void OnDestoryInst()
    {
    }

    public static T Inst
    {
        get
        {
            if (mInst != null)
                return mInst;
            mInst = new T();
            mInst.Init();
            return mInst;
        }
    }

    public static bool IsExist
    {
        get
        {
            return mInst != null;
        }
    }

    public static void DestroyInst()
    {
        if (mInst == null)
            return;
        mInst.OnDestoryInst();
        mInst = null;
    }
}
