/*
 * Runs the new-character screen: the player enters a name, then picks one of four starting careers
 * and confirms it. Each open resets the tweens and state and starts a coroutine that loads a
 * big-head texture and a model prefab for four fixed warrior IDs. A valid name is sent as a
 * protocol message; LegitimateName then places the loaded models, fills the career labels and
 * starts the background tween. Career clicks are ignored until WarriorTweenFinished sets
 * mAllowChoose. Each click opens a confirm panel with a preview model, and its Yes button sends
 * the name and the career.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CreateRole : UI_Base
{
    public TweenAlpha Tween_Name;
    public UIInput Input_Name;
    public UIButton Button_NameSubmit;

    public UITexture[] Texture_WarriorHead = new UITexture[4];
    public GameObject[] Warrior = new GameObject[4];
    public UILabel[] Label_WarriorCareer = new UILabel[4];

    public GameObject Check;
    public GameObject CheckWarrior;
    public UILabel Label_Check;

    public TweenPosition[] Tween_Background = new TweenPosition[4];
    public TweenPosition[] Tween_WarriorHead = new TweenPosition[4];
    public TweenPosition[] Tween_UnderLine = new TweenPosition[4];
    public TweenAlpha[] Tween_ElementCareer = new TweenAlpha[4];

    /// <summary>
    /// False until WarriorTweenFinished runs and reset on every open, so career buttons do nothing
    /// before then.
    /// </summary>
    private bool mAllowChoose;
    /// <summary>
    /// Career awaiting confirmation; None makes Button_Yes_OnClick send nothing.
    /// </summary>
    private ECareer mDefaultCareer;

    /// <summary>
    /// Warrior IDs by slot. ShowCheckWarrior indexes this and mWarriors with the career's numeric
    /// value minus one, so each career's value minus one must be its slot here.
    /// </summary>
    private ushort[] mWarriorID = new ushort[] { 1, 9, 5, 13 };
    private GameObject[] mWarriors = new GameObject[4];
    private Texture[] mWarriorHeads = new Texture[4];
    private RoleController[] mWarriorControllers = new RoleController[4];

    /// <summary>
    /// String table keys for the four career labels, in slot order.
    /// </summary>
    private uint[] mLabel_WarriorCareerNumber = { 60485, 60486, 60487, 60488 };

    private void FixedUpdate()
    {
        // The confirm preview is hidden whenever another UI is on top.
        CheckWarrior.SetActive(
            !MonoSingleton<UIMgr>.Inst.TopUIVisible);

        for (int i = 0; i < 4; i++)
        {
            if (mWarriorControllers[i] != null)
            {
                // Row models are on layer 10, the layer the confirm preview also uses, only while
                // neither the waiting UI nor the confirm panel is showing; otherwise they are set
                // to layer 0.
                mWarriorControllers[i].Layer =
                    (MonoSingleton<UIMgr>.Inst.Visible<UI_Waiting>() ||
                     Check.gameObject.activeInHierarchy) ? 0 : 10;
            }
        }
    }

    protected override void OnLoadComplete()
    {
        ResetTweener();
    }

    protected override void OnOpenUI(params object[] paramList)
    {
        // The load runs as a coroutine, so LegitimateName may run before every asset has arrived.
        CoroutineManager.StartCoroutineEx(LoadWarrior());
        mAllowChoose = false;
        mDefaultCareer = ECareer.None;
        Input_Name.value = string.Empty;
        Button_NameSubmit.enabled = true;
        // Starts with the confirm panel hidden and its preview model removed.
        HideCheckWarrior();
        ResetTweener();
        base.OnOpenUI(paramList);
        Tween_Name.PlayForward();
    }

    private void ResetTweener()
    {
        for (int i = 0; i < 4; i++)
        {
            Tween_Background[i].ResetToBeginning();
            Tween_WarriorHead[i].ResetToBeginning();
            Tween_UnderLine[i].ResetToBeginning();
            Tween_ElementCareer[i].ResetToBeginning();
        }

        Tween_Name.ResetToBeginning();
    }

    /// <summary>
    /// Called from LegitimateName to put the loaded assets into the four slots. A warrior missing
    /// from the table is skipped. A texture or prefab that failed or has not loaded yet leaves only
    /// that part empty.
    /// </summary>
    private void ResetWarrior()
    {
        for (int i = 0; i < 4; i++)
        {
            if (!GData.WarriorData.ContainsKey(mWarriorID[i]))
            {
                continue;
            }

            if (mWarriorHeads[i] != null)
            {
                Texture_WarriorHead[i].mainTexture = mWarriorHeads[i];
            }

            if (mWarriors[i] != null)
            {
                Transform warrior = ((GameObject)GameObject.Instantiate(mWarriors[i])).transform;
                warrior.parent = Warrior[i].transform;
                warrior.localPosition = Vector3.zero;
                warrior.localScale = Vector3.one;
                mWarriorControllers[i] = warrior.GetComponent<RoleController>();
                // Each copy does no stage walking, takes its evolution from the warrior's table
                // entry and uses sorting order 1.
                mWarriorControllers[i].StageWalk = false;
                mWarriorControllers[i].Evolution = GData.WarriorData[mWarriorID[i]].Evolution;
                mWarriorControllers[i].SortingOrder = 1;
            }
        }
    }

    /// <summary>
    /// Loads one asset at a time, texture then prefab for each slot, waiting for each before
    /// starting the next. A failed load stores null, which ResetWarrior and ShowCheckWarrior check.
    /// </summary>
    private System.Collections.IEnumerator LoadWarrior()
    {
        for (int i = 0; i < 4; i++)
        {
            if (!GData.WarriorData.ContainsKey(mWarriorID[i]))
            {
                continue;
            }

            ResObj resObj = new ResObj();

            yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<Texture>(GFunction.Get_Warrior_BigHead(mWarriorID[i]), resObj)).coroutine;
            mWarriorHeads[i] = resObj.Obj != null ? (Texture)resObj.Obj : null;

            resObj = new ResObj();

            // The prefab name is NPC_ followed by LookID padded to five digits, so LookID 42 loads
            // NPC_00042.
            yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx<GameObject>("NPC_" + GData.WarriorData[mWarriorID[i]].LookID.ToString("00000"), resObj)).coroutine;
            mWarriors[i] = resObj.Obj != null ? (GameObject)resObj.Obj : null;
        }
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        for (int i = 0; i < 4; i++)
        {
            // Unity defers Destroy to the end of the frame, so childCount stays fixed while this
            // loop walks the children.
            for (int j = 0; j < Warrior[i].transform.childCount; j++)
            {
                UI_CreateRole.Destroy(Warrior[i].transform.GetChild(j).gameObject);
            }

            Texture_WarriorHead[i].mainTexture = null;
            // Cleared so the next open loads both assets again.
            mWarriors[i] = null;
            mWarriorHeads[i] = null;
        }

        for (int i = 0; i < CheckWarrior.transform.childCount; i++)
        {
            UI_CreateRole.Destroy(CheckWarrior.transform.GetChild(i).gameObject);
        }

        return base.OnCloseUI(paramList);
    }

    public void Fighter_OnClick()
    {
        if (!mAllowChoose)
        {
            return;
        }

        ShowCheckWarrior(ECareer.Fighter);
    }

    public void Witcher_OnClick()
    {
        if (!mAllowChoose)
        {
            return;
        }

        ShowCheckWarrior(ECareer.Witcher);
    }

    public void Defender_OnClick()
    {
        if (!mAllowChoose)
        {
            return;
        }

        ShowCheckWarrior(ECareer.Defender);
    }

    public void Healer_OnClick()
    {
        if (!mAllowChoose)
        {
            return;
        }

        ShowCheckWarrior(ECareer.Healer);
    }

    private void ShowCheckWarrior(ECareer career)
    {
        // A second career click while the panel is open is ignored, so only one preview model
        // exists at a time.
        if (Check.gameObject.activeInHierarchy)
        {
            return;
        }

        mDefaultCareer = career;

        string describe = string.Empty;

        switch (mDefaultCareer)
        {
            case ECareer.Fighter:
                describe = Singleton<GString>.Inst[70000];
                break;
            case ECareer.Witcher:
                describe = Singleton<GString>.Inst[70012];
                break;
            case ECareer.Defender:
                describe = Singleton<GString>.Inst[70004];
                break;
            case ECareer.Healer:
                describe = Singleton<GString>.Inst[70008];
                break;
            // For None or any other value the panel stays closed, though mDefaultCareer already
            // holds that value.
            default:
                return;
        }

        // The slot is the career value minus one: a career with value 2 uses mWarriorID[1],
        // warrior 9.
        if (!GData.WarriorData.ContainsKey(mWarriorID[(int)mDefaultCareer - 1]))
        {
            return;
        }

        Check.gameObject.SetActive(true);
        Label_Check.text = describe;

        // Without a loaded prefab the panel still shows its text but no model.
        if (mWarriors[(int)mDefaultCareer - 1] == null)
            return;

        Transform warrior = ((GameObject)GameObject.Instantiate(mWarriors[(int)mDefaultCareer - 1])).transform;
        warrior.parent = CheckWarrior.transform;
        warrior.localPosition = Vector3.zero;
        warrior.localScale = Vector3.one;
        RoleController controller = warrior.GetComponent<RoleController>();
        controller.Layer = 10;
        controller.StageWalk = false;
        controller.Evolution = GData.WarriorData[mWarriorID[(int)mDefaultCareer - 1]].Evolution;
    }

    private void HideCheckWarrior()
    {
        Check.gameObject.SetActive(false);

        for (int i = 0; i < CheckWarrior.transform.childCount; i++)
        {
            UI_CreateRole.Destroy(CheckWarrior.transform.GetChild(i).gameObject);
        }
    }

    public void Button_NameSubmit_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);

        // A true result from CheckSpecialChar shows GString entry 72 and stops before the length
        // check.
        if (TextChecker.CheckSpecialChar(Input_Name.value, "^[\\u4E00-\\u9FA5a-zA-Z0-9_]*$"))
        {
            MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[72]);
            return;
        }

        // The pattern allows CJK ideographs from U+4E00 to U+9FA5, ASCII letters, digits and
        // underscore, with a length from 1 to 14 as TextChecker measures it.
        if (!TextChecker.Check(Input_Name.value, "^[\\u4E00-\\u9FA5a-zA-Z0-9_]*$", 1, 14))
        {
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_Login_IllegalName);
            return;
        }

        // Only the name is sent here; the career is chosen later and sent together with the name
        // in Button_Yes_OnClick.
        SendNameLegitimate(Input_Name.value);
    }

    public void WarriorTweenFinished()
    {
        mAllowChoose = true;
    }

    public void Button_Yes_OnClick()
    {
        // The panel closes before the career check, so Yes always dismisses it even when no career
        // was chosen.
        HideCheckWarrior();
        Singleton<AudioMgr>.Inst.PlaySound(19);

        if (mDefaultCareer == ECareer.None)
        {
            return;
        }

        PacketData data = new PacketData();
        data.Push(Input_Name.value);
        // The career follows the name as its enum value in one byte.
        data.Push((byte)mDefaultCareer);

        MonoSingleton<GProtocol>.Inst.SendMsg(1, 2, data, true);
    }

    public void Button_No_OnClick()
    {
        Singleton<AudioMgr>.Inst.PlaySound(19);
        HideCheckWarrior();
    }

    private void PlayStoryEnd()
    {
        // Only the first background tween is started here.
        Tween_Background[0].PlayForward();
    }

    private void SetWarriorCareerLabel()
    {
        for (int i = 0; i < Label_WarriorCareer.Length; i++)
        {
            Label_WarriorCareer[i].text = Singleton<GString>.Inst[mLabel_WarriorCareerNumber[i]];
        }
    }

    private void SendNameLegitimate(string name)
    {
        PacketData data = new PacketData();
        data.Push(name);

        MonoSingleton<GProtocol>.Inst.SendMsg(1, 15, data, true);
    }

    /// <summary>
    /// Disabling the submit button keeps an accepted name from being sent again, while the model,
    /// label and tween steps build the career choice.
    /// </summary>
    public void LegitimateName()
    {
        ResetWarrior();
        SetWarriorCareerLabel();
        Button_NameSubmit.enabled = false;

        Tween_Name.PlayReverse();

        MonoSingleton<BGMgr>.Inst.ShowBG(EBackground.CreateRole, null);
        PlayStoryEnd();
    }
}
