/*
 * Keeps every loaded screen in a dictionary keyed by its type name, and opens, closes and queries
 * screens through that key. Loading coroutines fetch a prefab, instantiate it under the
 * UIController object and register the component whose type name matches the key. LoadFirstUI
 * reads five screens from local Resources, while StartLoad fetches the rest through RMS and counts
 * progress. Open and Close act only on registered screens; Open starts a load instead when the
 * name is missing. Screens flagged HavePrevious go through UI_Previous, and text messages and
 * error codes go to UI_CenterMsg.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Phantom;
using System;

public class UIMgr : MonoSingleton<UIMgr>
{
    /// <summary>
    /// Maps a screen's type name, as typeof(T).ToString() gives it, to its UI_Base component. Only
    /// LoadUI adds entries, so a screen can be found only after its load has finished and its
    /// component was found.
    /// </summary>
    private Dictionary<string, UI_Base> mUIs = new Dictionary<string, UI_Base>();
    /// <summary>
    /// Atlases by atlas name, filled only by LoadAtlas, which keeps the first atlas it sees for
    /// each name.
    /// </summary>
    private Dictionary<string, UIAtlas> mAtlases = new Dictionary<string, UIAtlas>();

    /// <summary>
    /// Empties the registry only. The instantiated screen objects stay in the scene and the cached
    /// mUIPrevious and mUICenterMsg references are kept, so a later Open of a cleared name starts a
    /// fresh load and instantiates another copy.
    /// </summary>
    public void ClearmUIs()
    {
        mUIs.Clear();
    }

    /// <summary>
    /// Parent for every instantiated screen. It is null when no object tagged UIController was
    /// found, and LoadUI then places screens at the scene root.
    /// </summary>
    public Transform transform = null;

    protected override void Init()
    {
        // FindGameObjectWithTag only finds active objects, so the UIController must be active when
        // Init runs.
        GameObject mUIController = GameObject.FindGameObjectWithTag("UIController");

        transform = mUIController != null ? mUIController.transform : null;
    }

    /// <summary>
    /// Looks up by typeof(T).ToString(), which includes any namespace, so it matches only keys
    /// built the same way, as LoadUI&lt;T&gt; and OpenUI&lt;T&gt; build them.
    /// </summary>
    public UI_Base GetUI<T>()
    {
        return GetUI(typeof(T).ToString());
    }

    /// <summary>
    /// Returns null for a name that is not yet loaded instead of throwing.
    /// </summary>
    public UI_Base GetUI(string uiName)
    {
        return mUIs.ContainsKey(uiName) == true ? mUIs[uiName] : null;
    }

    public bool TopUIVisible
    {
        get
        {
            // True when any of the three overlay screens is active; a screen that is not loaded
            // counts as hidden.
            return Visible<UI_Waiting>() || Visible<UI_CheckBox>() || Visible<UI_EditBox>();
        }
    }

    /// <summary>
    /// Returns false only while UI_LotteryResult is loaded, visible and its state has not reached
    /// End. In every other case, including when that screen was never loaded, going back is
    /// allowed.
    /// </summary>
    public bool AllowPrevious()
    {
        UI_LotteryResult lotteryResult = (UI_LotteryResult)GetUI<UI_LotteryResult>();

        if(lotteryResult != null && lotteryResult.Visible )
        {
            if(lotteryResult.LotteryResultState != UI_LotteryResult.EResultState.End)
            {
                return false;
            }
        }
        return true;
    }

    public bool Visible<T>()
    {
        string uiName = typeof(T).ToString();
        // Reads the object's own activeSelf flag, so a screen under an inactive parent still
        // reports true; unloaded screens report false.
        return mUIs.ContainsKey(uiName) == true ? mUIs[uiName].gameObject.activeSelf : false;
    }

	public void OpenUI<T>(params object[] paramList)
    {
        Open(typeof(T).ToString(), paramList);
    }

    public void OpenUI(string uiName, params object[] paramList)
    {
        // Takes a raw key, so the string must match the type name exactly, for example "UI_Login".
        // A wrong name is treated as not loaded and starts a load under that name.
        Open(uiName, paramList);
    }

    /// <summary>
    /// Cached lazily on the first Open. While UI_Previous is not loaded it stays null, and the
    /// lookup is retried on each call.
    /// </summary>
    UI_Previous mUIPrevious;

    private void Open(string uiName, object[] paramList)
    {
        if (mUIPrevious == null)
        {
            mUIPrevious = (UI_Previous)GetUI<UI_Previous>();
        }

        // A name that is not yet registered only starts LoadUI here. paramList is dropped and the
        // screen is not made visible when the load completes, so a second Open is needed to show
        // it.
        if (mUIs.ContainsKey(uiName) == true)
        {
            UI_Base uiBase = mUIs[uiName];

            // Screens flagged HavePrevious are not shown directly; their name and parameters are
            // handed to UI_Previous, which is toggled instead. While UI_Previous is not loaded,
            // such screens fall through to the direct SetVisible.
            if (uiBase.HavePrevious && mUIPrevious != null)
            {
                // display UI_Previous if not visible
                // hide UI_Previous if is visible

                if (mUIPrevious.Visible)
                {
                    mUIPrevious.SetVisible(false, false, uiName, paramList);
                }
                else
                {
                    mUIPrevious.SetVisible(true, uiName, paramList);
                }
            }
            else
            {
                // Direct path: paramList is passed on to the screen's own SetVisible.
                uiBase.SetVisible(true, paramList);
            }
        }
        else
        {
            // Started through CoroutineManager and not awaited, so Open returns before the screen
            // exists.
            CoroutineManager.StartCoroutineEx(LoadUI(uiName));
        }
    }

    public void CloseUI<T>(params object[] paramList)
    {
        Close(typeof(T).ToString(), paramList);
    }

    private void Close(string uiName, object[] paramList)
    {
        // Closing a name that is not loaded does nothing; otherwise paramList goes to the screen's
        // SetVisible(false).
        if (mUIs.ContainsKey(uiName) == true)
        {
            mUIs[uiName].SetVisible(false, paramList);
        }
    }

    /// <summary>
    /// Cached on first use by AddCenterMsg.
    /// </summary>
    UI_CenterMsg mUICenterMsg;

    public void AddErrorMsg(EProtocolResult result)
    {
        // The enum value is used directly as a string-table index, so each result code needs a
        // GString entry under the same number.
        AddCenterMsg(Singleton<GString>.Inst[(uint)result]);
    }

    public void AddCenterMsg(string text)
    {
        // Precondition: UI_CenterMsg must already be registered, which LoadFirstUI ensures by
        // loading it first.
        if (mUICenterMsg == null)
        {
            mUICenterMsg = (UI_CenterMsg)GetUI<UI_CenterMsg>();
        }


        // The screen is opened only when hidden, so repeated messages are added to the one open
        // instance.
        if (mUICenterMsg.Visible == false)
        {
            OpenUI<UI_CenterMsg>();
        }

        mUICenterMsg.Add(text);
    }

    /// <summary>
    /// Returns null for an unknown atlas name, so callers must handle a missing atlas.
    /// </summary>
    public UIAtlas GetAtlas(string atlasName)
    {
        if (this.mAtlases == null)
        {
            return null;
        }
        if (this.mAtlases.ContainsKey(atlasName) == false)
        {
            return null;
        }
        return mAtlases[atlasName];
    }

    private IEnumerator LoadUI<T>(bool download = true)
    {
        // The key is typeof(T).ToString(), the same string that GetUI<T> and Visible<T> look up.
        return LoadUI(typeof(T).ToString(), download);
    }

    /// <summary>
    /// Loads one prefab, instantiates it and registers its screen component under uiName. With
    /// download true the prefab comes through RMS; with false it comes from Resources under
    /// FirstUI.
    /// </summary>
    private IEnumerator LoadUI(string uiName, bool download = true)
    {
        ResObj aRMSObject = new ResObj();

        if (download == true)
        {            
            // Waits for the RMS load to finish before reading aRMSObject; "UI_Assist_Sort" is
            // requested as "UI Assist_Sort".
            yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<GameObject>(uiName.Replace("UI_","UI "), aRMSObject)).coroutine;
        }
        else
        {
            // Example: "UI_Story" becomes "FirstUI/UI Story"; Replace changes every "UI_" in the
            // name, not only the prefix.
            aRMSObject.Obj = Resources.Load("FirstUI/" + uiName.Replace("UI_", "UI "));
        }

        // A missing resource or a failed instantiation only logs a warning; nothing is registered,
        // so the name can be loaded again later.
        if (aRMSObject.Obj != null)
        {
            GameObject mData = Instantiate(aRMSObject.Obj) as GameObject;
            if (mData != null)
            {
                // Renaming the clone to the key drops Unity's "(Clone)" suffix.
                mData.name = uiName;
                // Assigning parent through the transform property keeps the clone's world
                // position.
                mData.transform.parent = transform;

                // GetComponent(string) finds the component by type name, so the prefab must carry
                // a component whose class name equals the key. Otherwise the clone stays in the
                // scene unregistered.
                UI_Base aUIBase = (UI_Base)mData.GetComponent(uiName);
                if (aUIBase != null)
                {
                    // CompleteLoad runs before registration, so during it the screen cannot yet be
                    // found through GetUI.
                    aUIBase.CompleteLoad();
                    // Dictionary.Add throws on a duplicate key, so each name can be registered
                    // only once.
                    mUIs.Add(uiName, aUIBase);
                }
            }
            else
            {
                Debug.LogWarning(uiName + " Instantiate Fail !!");
            }
        }
        else
        {
            Debug.LogWarning(uiName + " Resource Not Found !!");
        }

        // Released on every path, whether the clone was made from it or the load failed.
        aRMSObject.DelObj();
    }



    /// <summary>
    /// Instantiates the prefab only to collect the atlases used by its UISprite children, then
    /// destroys the clone.
    /// </summary>
    private IEnumerator LoadAtlas(string name)
    {
        ResObj aRMSObject = new ResObj();

        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<GameObject>(name, aRMSObject)).coroutine;

        if (aRMSObject.Obj)
        {
            GameObject mData = Instantiate(aRMSObject.Obj) as GameObject;

            UISprite[] atlases = mData.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < atlases.Length; i++)
            {
                // When several sprites share an atlas name, only the first atlas found is kept.
                if (!mAtlases.ContainsKey(atlases[i].atlas.name))
                    mAtlases.Add(atlases[i].atlas.name, atlases[i].atlas);
            }

            // The clone is destroyed after the atlases are stored; the dictionary keeps the atlas
            // references read from its sprites.
            Destroy(mData);
        }
        aRMSObject.DelObj();
    }

    public IEnumerator LoadFirstUI()
    {
        // Loads the five startup screens from local Resources one after another, without touching
        // the progress counter. UI_CenterMsg goes first, which AddCenterMsg relies on.
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_CenterMsg>(false)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Waiting>(false)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_CheckBox>(false)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_EditBox>(false)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Story>(false)).coroutine;
    }

    /// <summary>
    /// Counts the screens StartLoad has finished; reset to zero at its start.
    /// </summary>
    private float mNowLoadUI = 0;
    /// <summary>
    /// Divisor for LoadProgress, fixed here rather than derived from the loads in StartLoad.
    /// </summary>
    private float mTotalUI = 67;

    public string LoadText
    {
        get
        {
            // Always returns string-table entry 60490.
            return Singleton<GString>.Inst[60490];
        }
    }

    public float LoadProgress
    {
        get
        {
            // Float division, rising in steps as each screen finishes: after 10 screens it reads
            // 10 / 67, about 0.149.
            return mNowLoadUI / mTotalUI;
        }
    }

    /// <summary>
    /// Loads the remaining screens through RMS strictly one at a time. Each yield waits for the
    /// previous load to end, and the counter rises after every load, whether it succeeded or only
    /// logged a warning.
    /// </summary>
    public IEnumerator StartLoad()
    {
        // Reset so that a second run starts progress from zero.
        mNowLoadUI = 0;

        // The "UI" lock is held across the whole sequence of loads.
        Singleton<RMS>.Inst.AddRMSLock("UI");

        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Welcome>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Login>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_CreateRole>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Guide>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Main>()).coroutine;
        mNowLoadUI++;
        // Until UI_Previous is registered, Open shows HavePrevious screens directly instead of
        // routing them through it.
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Previous>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_DramaGroup>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Drama>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Assist>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Assist_Sort>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_StageStart_Deploy>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_StageStart_Achievement>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Stage>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_StageMenu>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_ChooseAward>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Battle>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_BattleFade>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_CheckSkill>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_StageEnd>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_StageAchieve>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_PvP>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_PvP_BattleEnd>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_PvP_BattleStart>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_PvP_ChooseEnemy>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_PvP_ChooseNation>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_PvP_NationInfo>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_PvP_Rank>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_PvP_Record>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Warrior>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorBag>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorBag_Sort>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorSelect>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorCombine>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorEnhance>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorEvolution>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorDeploy>()).coroutine;
        mNowLoadUI++;        
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorInfo>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorSell>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorExpedition>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_WarriorExpeditionInfo>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Draw>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Store>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_SoulExchange>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_StoreBuyCash>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_BuyWarrior>()).coroutine;
        mNowLoadUI++;
        // Once this screen is registered, AllowPrevious starts checking its result state.
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_LotteryResult>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_StorePreferential>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Social>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_FriendInfo>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_FriendCall>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_FriendList>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_FriendApply>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_FriendSearch>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_FriendGetGift>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_FriendGiveGift>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_SelectGift>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_MailBox>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_MailInfo>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Other>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_TextArea>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Tutorial>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_CollectionBook>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_LoginAward>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_LoginAwardInfo>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Setting>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_Hint>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_TargetReward>()).coroutine;
        mNowLoadUI++;
        yield return CoroutineManager.StartCoroutineEx(LoadUI<UI_OpenUrlInGame>()).coroutine;
        mNowLoadUI++;

        // Releases the lock taken by AddRMSLock, under the same key, after the last screen.
        Singleton<RMS>.Inst.DelRMSLock("UI");
    }
}
