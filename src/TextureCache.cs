/*
 * Shares one loaded texture among UITexture widgets grouped by owner. Register points a widget at
 * the current SourceTexture. UnRegister blanks every widget of an owner and returns true once no
 * owner is left, which tells the caller the cache is unused.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextureCache
{
    private Dictionary<string, HashSet<UITexture>> mReferences = new Dictionary<string, HashSet<UITexture>>();

    public TextureCache()
    {
        State = EResourceState.None;
        SrcObj = null;
    }

    public ResObj SrcObj { get; set; }
    public EResourceState State { get; set; }

    public Texture SourceTexture
    {
        // Returns null while nothing is loaded or when the loaded object is not a Texture.
        get { return SrcObj != null && SrcObj.Obj != null ? SrcObj.Obj as Texture : null; }
    }

    public void Register(string owner, UITexture reference)
    {
        // The texture is assigned even when the widget is already registered, so calling Register
        // again refreshes it.
        reference.mainTexture = SourceTexture;

        if (!mReferences.ContainsKey(owner))
            mReferences.Add(owner, new HashSet<UITexture>());

        if (mReferences[owner].Contains(reference))
            return;

        mReferences[owner].Add(reference);
    }

    public bool UnRegister(string owner)
    {
        if (!mReferences.ContainsKey(owner))
            return mReferences.Count == 0;

        // Clears the owner's widgets before dropping the owner, so none keep showing the shared
        // texture.
        foreach (UITexture reference in mReferences[owner])
        {
            reference.mainTexture = null;
        }

        mReferences.Remove(owner);
        return mReferences.Count == 0;
    }
}
