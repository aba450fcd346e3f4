/*
 * Hands out textures by name to UITexture widgets, loading each texture once through RMS and
 * sharing it among the owners that ask for it. Each name has a TextureCache whose state moves from
 * None to Loading to Ready. The first Pick of a name creates the cache and starts the GetTexutre
 * coroutine. Picks that arrive while it loads are queued in mWaitPickers and registered when it
 * finishes. Drop takes an owner off every cache and the queue. Init must run before Pick or Drop,
 * because it creates both collections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextureManager : Singleton<TextureManager>
{
    /// <summary>
    /// A pick recorded while its texture is still loading, so it can be registered once the load
    /// ends.
    /// </summary>
    private class TWaitPick
    {
        public TWaitPick(string textureName, string owner, UITexture reference)
        {
            TextureName = textureName;
            Owner = owner;
            Reference = reference;

            return;
        }

        public string TextureName;
        public string Owner;
        public UITexture Reference;
    }

    /// <summary>
    /// Caches keyed by texture name; Pick adds the entry before starting the coroutine, so the
    /// coroutine's ContainsKey check finds it.
    /// </summary>
    private Dictionary<string, TextureCache> mTextures;
    /// <summary>
    /// Pending picks for all textures at once; a finished load scans it for its own name.
    /// </summary>
    private List<TWaitPick> mWaitPickers;

    // IEnumerator to Coroutine
    private IEnumerator GetTexutre(string textureName, string owner, UITexture reference)
    {
        if (false == mTextures.ContainsKey(textureName))
        {
            Debug.LogWarning(string.Format("Texture \"{0}\" Cache Not Found !!", textureName));
            yield break;
        }

        // Only a cache still in None may start a load, so one name is never fetched twice.
        if (EResourceState.None != mTextures[textureName].State)
        {
            Debug.LogWarning(string.Format("Texture \"{0}\" Load Duplicate !!", textureName));
            yield break;
        }

        // RMS Loading
        mTextures[textureName].State = EResourceState.Loading;
        // The first requester is queued like any waiter, so a Drop during loading can cancel it
        // too.
        TWaitPick aFirstPick = new TWaitPick(textureName, owner, reference);
        mWaitPickers.Add(aFirstPick);
        ResObj aRMSObject = new ResObj();
        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<Texture>(textureName, aRMSObject, null)).coroutine;

        if ((null == aRMSObject.Obj) || (false == (aRMSObject.Obj is Texture)))
        {
            // Removing the entry lets a later Pick create a fresh cache and try the load again.
            mTextures.Remove(textureName);
            mWaitPickers.Remove(aFirstPick);
            reference.mainTexture = null;

            Debug.LogWarning(string.Format("Texture \"{0}\" Not Found !!", textureName));
            yield break;
        }

        mTextures[textureName].SrcObj = aRMSObject;
        mTextures[textureName].State = EResourceState.Ready;

        // Reference Counting
        if (true == mWaitPickers.Remove(aFirstPick))
        {
            mTextures[textureName].Register(owner, reference);
        }

        // Wait List Library
        int aCount = mWaitPickers.Count;
        // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
        for (int i = aCount - 1; 0 <= i; --i)
        {
            if (mWaitPickers[i].TextureName == textureName)
            {
                mTextures[textureName].Register(mWaitPickers[i].Owner, mWaitPickers[i].Reference);
                mWaitPickers.RemoveAt(i);
            }
        }
    }

    protected override void Init()
    {
        base.Init();

        mTextures = new Dictionary<string, TextureCache>();
        mWaitPickers = new List<TWaitPick>();
    }

    public void Pick(string textureName, string owner, UITexture reference)
    {
        TextureCache textureCache;
        if (true == mTextures.ContainsKey(textureName))
        {
            textureCache = mTextures[textureName];
        }
        else
        {
            textureCache = new TextureCache();
        }

        switch (textureCache.State)
        {
            case EResourceState.None:
                // Only a new cache is added to the dictionary; a cache that already exists is in
                // Loading or Ready.
                mTextures.Add(textureName, textureCache);
                CoroutineManager.StartCoroutineEx(GetTexutre(textureName, owner, reference));
                break;

            case EResourceState.Loading:
                mWaitPickers.Add(new TWaitPick(textureName, owner, reference));
                break;

            case EResourceState.Ready:
                textureCache.Register(owner, reference);
                break;
        }

        return;
    }

    public void Drop(string owner)
    {
        foreach (string aKey in this.mTextures.Keys)
        {
            this.mTextures[aKey].UnRegister(owner);
        }
        // Also cancels picks still waiting on a running load, including that load's first
        // requester.
        this.mWaitPickers.RemoveAll(aPick => aPick.Owner == owner);
        return;
    }
}
