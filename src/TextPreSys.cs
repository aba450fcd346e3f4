/*
 * Collects words as keys of mWordDic. CreateTexture then asks the font loaded from Resources at
 * "Font/w5" to rasterize every character of all keys into its texture in a single call.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextPreSys : Singleton<TextPreSys>
{
    public Dictionary<string, int> mWordDic = new Dictionary<string, int>();

    public void CreateTexture()
    {
        string text = string.Empty;
        foreach (KeyValuePair<string, int> current in this.mWordDic)
        {
            text += current.Key;
        }
        Font font = Resources.Load<Font>("Font/w5");
        font.RequestCharactersInTexture(text);
    }

    public Dictionary<string, int> WordDic
    {
        get
        {
            return this.mWordDic;
        }
    }
}
