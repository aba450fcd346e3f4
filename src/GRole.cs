/*
 * Keeps the signed-in player's client-side state in one singleton: role data, local settings,
 * friend, mail and assist lists, five deploy layouts, ladder data and the energy restore timer.
 * Update is polled to request energy restores and to send a ladder refresh once a minute. The
 * Friend_ and Warrior_ helpers answer lookups over these lists and arrays. Deploy_Check and
 * Drama_IsOpen validate the chosen layout and stage before SendStartStage posts the start request.
 * NextGuide runs the tutorial as a state machine keyed on GuideStep: each step waits for one
 * trigger, configures the guide overlay, advances the step and reports it to the server, and
 * GuideCallback feeds overlay clicks back in. ResetGuideStep rolls an interrupted tutorial back to
 * a checkpoint, and GuideAfterLogin resumes from the checkpoints that lie outside the stage range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 玩家角色
public class GRole : Singleton<GRole>
{
    // 玩家角色基本资料
    public byte DBID;
    /// <summary>
    /// Clear replaces this object with a new one, so any code that kept a reference to the previous
    /// TRoleData goes on reading the old object.
    /// </summary>
    public TRoleData RoleData = new TRoleData();
    /// <summary>
    /// Holds a second copy of GuideStep; the GuideStep getter decides when this copy is the one
    /// that is read. Clear also replaces this object.
    /// </summary>
    public TGameSetting GameSetting = new TGameSetting();

    // 引导
    public byte GuideStep
    {
        // Writes both copies, so right after any assignment through this property they agree. They
        // can only drift apart when one copy is assigned directly rather than through this
        // property.
        set
        {
            GameSetting.GuideStep = value;
            RoleData.GuideStep = value;
        }

        // Guide_Stage is evaluated on RoleData.GuideStep rather than on this property, which keeps
        // the getter from calling itself.
        get
        {
            if (Guide_Stage)
                return GameSetting.GuideStep; // 关卡开始 ~ 关卡结束时，使用 GameSetting 记录的引导情况
            else
                return RoleData.GuideStep;
        }
    }
    /// <summary>
    /// Any step at or above 113 counts as finished. NextGuide pushes such a step straight to 255,
    /// and after that it only closes the overlay.
    /// </summary>
    public bool Guide_End { get { return GuideStep >= 113; } }
    /// <summary>
    /// True for exactly one step, 44.
    /// </summary>
    public bool Guide_Focus { get { return GuideStep == 44; } }
    /// <summary>
    /// Covers steps 55 through 59 inclusive.
    /// </summary>
    public bool Guide_Skill { get { return GuideStep >= 55 && GuideStep <= 59; } }
    /// <summary>
    /// Reads the RoleData copy because the GuideStep getter depends on this property; reading the
    /// property here would recurse without end. Steps 19 to 59 are the span in which the getter
    /// switches to the GameSetting copy.
    /// </summary>
    public bool Guide_Stage { get { return RoleData.GuideStep >= 19 && RoleData.GuideStep <= 59; } }
    /// <summary>
    /// A lower threshold than Guide_End: steps 111 and 112 already satisfy this but not Guide_End.
    /// </summary>
    public bool Guide_EndForUrl { get { return GuideStep >= 111; } }

    // 好友
    public List<TPlayerInfo> FriendList = new List<TPlayerInfo>();
    /// <summary>
    /// SendApplyFriend checks this list first and refuses to send a second request for a card that
    /// already has an entry. Friend_GetApplyIndex searches it by CardID.
    /// </summary>
    public List<TPlayerInfo> ApplyFriendList = new List<TPlayerInfo>();
    /// <summary>
    /// Searched by CardID in Friend_GetCheckIndex, in the same way as the other two player lists.
    /// </summary>
    public List<TPlayerInfo> CheckFriendList = new List<TPlayerInfo>();
    /// <summary>
    /// Looked up by SaveIndex, not by card, in Friend_GiveMeGiftIndex.
    /// </summary>
    public List<TFriendGiveMeGift> GiveMeGiftList = new List<TFriendGiveMeGift>();
    /// <summary>
    /// Stores bare card IDs; Friend_HaveSendGiftIndex compares them directly with the requested ID.
    /// </summary>
    public List<uint> HaveSendGiftList = new List<uint>();

    // 邮箱
    public List<TMailInfo> MailList = new List<TMailInfo>();

    // 助战列表
    public List<TPlayerInfo> AssistList = new List<TPlayerInfo>();

    // 出战配置数据
    public TDeploySaveData[] Deploys = new TDeploySaveData[5];
    /// <summary>
    /// Index into Deploys of the layout used to start a stage. UpdateDeploys copies it from
    /// RoleData.Deploy_UseIndex, and Deploy_Check validates it before Deploys is indexed with it.
    /// </summary>
    public byte Deploy_LastIndex;

    // 天梯数据
    public DateTime PvP_RefreshTime = new DateTime();
    /// <summary>
    /// Ladder rank cached on the client; Clear and PvP_Reset both set it back to 0.
    /// </summary>
    public uint PvP_Rank;
    /// <summary>
    /// Three entries. Clear replaces the array, while PvP_Reset zeroes the existing one in place,
    /// so a reference held elsewhere sees the reset only in the second case.
    /// </summary>
    public uint[] PvP_NationExp = new uint[3];
    /// <summary>
    /// Set back to null by both Clear and PvP_Reset.
    /// </summary>
    public TPlayerInfo PvP_EnemyInfo;
    public List<TPlayerInfo> PvP_EnemyList = new List<TPlayerInfo>();
    public List<TPlayerInfo> PvP_RankList = new List<TPlayerInfo>();
    public List<TPlayerInfo> PvP_RecordList = new List<TPlayerInfo>();

    // 体力数据
    public bool Energy_Requested = true;
    /// <summary>
    /// Compared with TimeSys.Now in Update. The default DateTime is earlier than any real time, so
    /// once Energy_Requested is false and energy is below the maximum, a request goes out on the
    /// next Update. Energy_Requested starts true and is set back to true by Clear and by Update
    /// itself.
    /// </summary>
    public DateTime Energy_NextRestoreTime = new DateTime();

    /// <summary>
    /// Returns the state to what a fresh instance holds. The lists are emptied in place, while
    /// RoleData, GameSetting and PvP_NationExp get new objects. It also empties
    /// StoreSys.FailCardIDList, which belongs to another singleton.
    /// </summary>
    public void Clear()
    {
        RoleData = new TRoleData();
        GameSetting = new TGameSetting();
        FriendList.Clear();
        ApplyFriendList.Clear();
        CheckFriendList.Clear();
        GiveMeGiftList.Clear();
        HaveSendGiftList.Clear();
        MailList.Clear();
        Singleton<StoreSys>.Inst.FailCardIDList.Clear();
        AssistList.Clear();
        // Deploys keeps its five-slot array, but each slot gets a fresh TDeploySaveData, so no
        // slot is left null for Warrior_IsLeader, Warrior_IsUsing or Deploy_Check.
        for (int i = 0; i < Deploys.Length; i++)
            Deploys[i] = new TDeploySaveData();
        // A default DateTime lies before any current time, so the next Update sends the ladder
        // refresh at once.
        PvP_RefreshTime = new DateTime();
        PvP_Rank = 0;
        PvP_NationExp = new uint[3];
        PvP_EnemyInfo = null;
        PvP_EnemyList.Clear();
        PvP_RankList.Clear();
        PvP_RecordList.Clear();
        // Back to true, so no energy restore request is sent until the flag is cleared again.
        Energy_Requested = true;
        Energy_NextRestoreTime = new DateTime();
    }

    /// <summary>
    /// Runs through the Singleton base. Without this fill, every Deploys entry would be null and
    /// the first Warrior_IsLeader or Warrior_IsUsing call would throw.
    /// </summary>
    protected override void Init()
    {
        for (int i = 0; i < Deploys.Length; i++)
            Deploys[i] = new TDeploySaveData();
    }

    /// <summary>
    /// Polled from outside, and does nothing while RoleData.CardId is 0. The energy part and the
    /// ladder part are independent, so both can send in the same call.
    /// </summary>
    public void Update()
    {
        if (RoleData.CardId == 0)
            return;

        // 体力恢复检测
        if (RoleData.Energy < GFunction.Get_Role_MaxEN(RoleData.Level) && !Energy_Requested)
        {
            // Energy uses TimeSys.Now, while the ladder check below uses the local DateTime.Now,
            // so the two timers may follow different clocks.
            DateTime now = Singleton<TimeSys>.Inst.Now;
            if (now >= Energy_NextRestoreTime)
            {
                // Set before sending, so later Update calls skip this branch and do not repeat the
                // request.
                Energy_Requested = true;
                MonoSingleton<GProtocol>.Inst.SendMsg(1, 5, new PacketData(), false);
            }
        }

        // 天梯下一分钟刷新时间
        if (DateTime.Now >= PvP_RefreshTime)
        {
            // The next deadline is counted from now, not from the old deadline, so a long gap
            // causes a single refresh rather than a burst. Example: if the refresh time passed 10
            // minutes ago, one pair of messages is sent and the next is due a minute from now.
            PvP_RefreshTime = DateTime.Now.AddMinutes(1);
            // Two requests with empty packets, SendMsg(4, 104) followed by SendMsg(4, 106).
            MonoSingleton<GProtocol>.Inst.SendMsg(4, 104, new PacketData(), false);
            MonoSingleton<GProtocol>.Inst.SendMsg(4, 106, new PacketData(), false);
        }
    }

    /// <summary>
    /// Rebuilds the five Deploys entries from the flat RoleData.DeployData array, four values per
    /// layout, and records which layout is in use. The Deploys array itself is replaced, so
    /// references to the old array stop updating.
    /// </summary>
    public void UpdateDeploys()
    {
        Deploy_LastIndex = RoleData.Deploy_UseIndex;
        Deploys = new TDeploySaveData[5];
        for (int i = 0; i < Deploys.Length; i++)
            Deploys[i] = new TDeploySaveData();
        for (int i = 0; i < RoleData.DeployData.Length; i++)
        {
            // Maps flat index i to layout i / 4 and slot i % 4; for example, i = 9 gives layout 2,
            // slot 1. Because i / 4 is already integer division, FloorToInt does not change the
            // value.
            int indextype = Mathf.FloorToInt(i / 4);
            int indexInType = i % 4;
            // A break here ends the whole copy, not only this entry, so every value from index 20
            // onward (layout 5 and above) is dropped.
            if (indextype < 0 || indextype >= Deploys.Length)
                break;
            // This is also a break: if WarriorIndex holds fewer than four slots, the copy stops at
            // the first slot past its end, and later layouts keep their fresh defaults.
            if (indexInType < 0 || indexInType >= Deploys[indextype].WarriorIndex.Length)
                break;
            // Values above 32767 do not fit in a short and are stored as -1; for example, 65535
            // becomes -1, while 7 stays 7.
            Deploys[indextype].WarriorIndex[indexInType] = RoleData.DeployData[i] > 32767 ? (short)-1 : (short)RoleData.DeployData[i];
        }
    }

    /// <summary>
    /// True when Friend_GetFriendIndex finds the card. That lookup returns -1 both for no match and
    /// for a null list, and both cases give false here.
    /// </summary>
    public bool Friend_IsFriend(uint cardID)
    {
        int index = Friend_GetFriendIndex(cardID);
        return index >= 0;
    }

    /// <summary>
    /// True when the card already has an entry in ApplyFriendList.
    /// </summary>
    public bool Friend_IsApply(uint cardID)
    {
        int index = Friend_GetApplyIndex(cardID);
        return index >= 0;
    }

    // 发送想添加好友
    public void SendApplyFriend(uint cardID)
    {
        // The checks run in a fixed order: already applied, already a friend, then the player's
        // own card. Each one shows its own message, and the request packet is sent only when all
        // three pass.
        if (Friend_IsApply(cardID))
        {
            MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60309]); // 已经申请过啦!
            return;
        }

        if (Friend_IsFriend(cardID))
        {
            MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60310]); // 已经是好友啦!
            return;
        }

        if (RoleData.CardId == cardID)
        {
            MonoSingleton<UIMgr>.Inst.AddCenterMsg(Singleton<GString>.Inst[60311]); // 不可以添加自己!
            return;
        }

        // The packet carries only the target card ID, sent as SendMsg(5, 2).
        PacketData packet = new PacketData();
        packet.Push(cardID);
        MonoSingleton<GProtocol>.Inst.SendMsg(5, 2, packet, true);
    }

    /// <summary>
    /// True when the card's ID is already in HaveSendGiftList.
    /// </summary>
    public bool Friend_IsHaveSendGift(uint cardID)
    {
        int index = Friend_HaveSendGiftIndex(cardID);
        return index >= 0;
    }

    /// <summary>
    /// Searches MailList by the mail's SaveIndex; no friend data is involved.
    /// </summary>
    public bool Friend_IsHaveMail(byte saveIndex)
    {
        int index = Friend_MailIndex(saveIndex);
        return index >= 0;
    }

    /// <summary>
    /// List.FindIndex returns the position of the first match, so when CardIDs are duplicated only
    /// the earliest entry is reported. A result of -1 means either no match or a null list.
    /// </summary>
    public int Friend_GetFriendIndex(uint cardID)
    {
        if (FriendList == null)
            return -1;
        int index = FriendList.FindIndex(delegate(TPlayerInfo info)
            {
                return info.CardID == cardID;
            }
        );
        return index;
    }

    /// <summary>
    /// Same pattern as Friend_GetFriendIndex, applied to ApplyFriendList.
    /// </summary>
    public int Friend_GetApplyIndex(uint cardID)
    {
        if (ApplyFriendList == null)
            return -1;
        int index = ApplyFriendList.FindIndex(delegate(TPlayerInfo info)
            {
                return info.CardID == cardID;
            }
        );
        return index;
    }

    /// <summary>
    /// Same pattern, applied to CheckFriendList.
    /// </summary>
    public int Friend_GetCheckIndex(uint cardID)
    {
        if (CheckFriendList == null)
            return -1;
        int index = CheckFriendList.FindIndex(delegate(TPlayerInfo info)
            {
                return info.CardID == cardID;
            }
        );
        return index;
    }

    /// <summary>
    /// Compares plain card IDs, so the list holds one uint per recorded card.
    /// </summary>
    public int Friend_HaveSendGiftIndex(uint cardID)
    {
        if (HaveSendGiftList == null)
            return -1;
        int index = HaveSendGiftList.FindIndex(delegate(uint id)
            {
                return id == cardID;
            }
        );
        return index;
    }

    /// <summary>
    /// Matches by SaveIndex, which is a ushort here, while Friend_MailIndex takes a byte.
    /// </summary>
    public int Friend_GiveMeGiftIndex(ushort saveIndex)
    {
        if (GiveMeGiftList == null)
            return -1;
        int index = GiveMeGiftList.FindIndex(delegate(TFriendGiveMeGift gift)
            {
                return gift.SaveIndex == saveIndex;
            }
        );
        return index;
    }

    /// <summary>
    /// Returns the first mail whose SaveIndex matches, or -1.
    /// </summary>
    public int Friend_MailIndex(byte saveIndex)
    {
        if (MailList == null)
            return -1;
        int index = MailList.FindIndex(delegate(TMailInfo mail)
            {
                return mail.SaveIndex == saveIndex;
            }
        );
        return index;
    }

    // 武将是否为队长
    public bool Warrior_IsLeader(Int16 index)
    {
        // Looks only at slot 0 of each of the five layouts, so a warrior counts as leader if it
        // leads any layout, not just the layout in use.
        for (int i = 0; i < 5; i++)
        {
            if (Deploys[i].WarriorIndex[0] == index)
                return true;
        }
        return false;
    }

    // 武将是否上阵
    public bool Warrior_IsUsing(Int16 index)
    {
        // Scans slots 0 to 3 of all five layouts. UpdateDeploys writes -1 for out-of-range values,
        // so passing -1 returns true whenever any slot holds it.
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (Deploys[i].WarriorIndex[j] == index)
                    return true;
            }
        }
        return false;
    }

    // 是否拥有永久标记
    public bool ForeverFlag_Have(int flagNo)
    {
        // GFunction.Check_ByteFlag tests the flag number against the RoleData.ForeverFlag bytes.
        // Drama_IsOpen uses the same helper for its require, forbid and award flags.
        return GFunction.Check_ByteFlag(RoleData.ForeverFlag, flagNo);
    }

    // 检查出战配置是否合法
    public bool Deploy_Check()
    {
        // The checks run in this order because each value is used as an index only after it has
        // been checked: Deploy_LastIndex indexes Deploys, and the leader's slot value indexes
        // RoleData.Warriors. Each failure shows an error message and returns false.
        if (!GFunction.Check_Role_DeployIndex(Deploy_LastIndex))
        {
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_DeployIndex);
            return false;
        }

        // Only the leader slot (slot 0) of the chosen layout is validated; the other three slots
        // are not checked here.
        if (!GFunction.Check_Role_WarriorIndex(Deploys[Deploy_LastIndex].WarriorIndex[0]))
        {
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_WarriorIndex);
            return false;
        }

        // The leader's warrior must have a WarriorID that is present in GData.WarriorData.
        if (!GData.WarriorData.ContainsKey(RoleData.Warriors[Deploys[Deploy_LastIndex].WarriorIndex[0]].WarriorID))
        {
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_WarriorID);
            return false;
        }

        return true;
    }

    // 关卡是否开启
    public bool Drama_IsOpen(ushort dramaID)
    {
        // Returns false at the first failed check. The drama must exist, its group must appear in
        // both DramaGroupTable and DramaGroupData, and the group's calendar must be open for this
        // card. A RequireFlag or ForbidFlag of 0 skips that flag test.
        if (!GData.DramaData.ContainsKey(dramaID))
            return false;

        TDramaData dramaData = GData.DramaData[dramaID];
        if (!GData.DramaGroupTable.ContainsKey(dramaData.DramaGroupID) || !GData.DramaGroupData.ContainsKey(dramaData.DramaGroupID))
            return false;
        if (!GFunction.Check_Calendar_OpenTime(GData.DramaGroupData[dramaData.DramaGroupID].DramaCalendarID, RoleData.CardId))
            return false;

        // 关卡需求标记
        if (dramaData.RequireFlag != 0 && !GFunction.Check_ByteFlag(RoleData.ForeverFlag, dramaData.RequireFlag))
            return false;
        // 关卡禁止标记
        if (dramaData.ForbidFlag != 0 && GFunction.Check_ByteFlag(RoleData.ForeverFlag, dramaData.ForbidFlag))
            return false;

        // 关卡秘境需求条件
        if (GData.WarriorData.ContainsKey(dramaData.Secrete))
        {
            // When this drama's Secrete value is a key of GData.WarriorData, the drama opens only
            // after every other regular drama in its group has its GetAwardFlag set. Group members
            // absent from DramaData, and members whose own Secrete is such a key, are skipped.
            // Example: in group [1, 2, 3] with drama 3 marked this way, dramas 1 and 2 both need
            // their award flags.
            for (int i = 0; i < GData.DramaGroupTable[dramaData.DramaGroupID].Count; i++)
            {
                // Skips the drama being tested, so it does not require its own award flag.
                if (GData.DramaGroupTable[dramaData.DramaGroupID][i] == dramaData.ID)
                    continue;
                if (!GData.DramaData.ContainsKey(GData.DramaGroupTable[dramaData.DramaGroupID][i]))
                    continue;
                if (GData.WarriorData.ContainsKey(GData.DramaData[GData.DramaGroupTable[dramaData.DramaGroupID][i]].Secrete))
                    continue;
                if (GFunction.Check_ByteFlag(RoleData.ForeverFlag, GData.DramaData[GData.DramaGroupTable[dramaData.DramaGroupID][i]].GetAwardFlag))
                    continue;
                // Any regular drama in the group without its award flag keeps this one closed.
                return false;
            }
        }

        // Reached when every check passes, including a marked drama whose group has no other
        // members.
        return true;
    }

    // 领取天梯奖励
    public int PvP_GetAwardCoin()
    {
        // Returns 1 on every call, whatever the rank or result.
        return 1;
    }

    /// <summary>
    /// score = 25 + 2 × (enemy rank level − own rank level) + round(0.1 × (enemy level − own
    /// level)), then clamped. Example: enemy rank level 5, own rank level 3, levels 30 and 20 give
    /// 25 + 4 + 1 = 30. With an own rank level of 20 against an enemy at 5, 25 − 30 = −5, which
    /// becomes 1.
    /// </summary>
    public int PvP_GetAwardScore(TPlayerInfo enemy)
    {
        int score = 25 + (GFunction.Get_PvP_Rank_Lv(enemy.Score) - GFunction.Get_PvP_Rank_Lv(RoleData.PvP_Score)) * 2 + Mathf.RoundToInt((enemy.Level - RoleData.Level) * 0.1f);
        // The upper bound is 100, and any result of 0 or less becomes 1, so the returned value
        // always lies between 1 and 100.
        if (score > 100)
            score = 100;
        else if (score <= 0)
            score = 1;
        return score;
    }

    /// <summary>
    /// Clears all ladder data, both locally and in RoleData. Setting PvP_RefreshTime to now makes
    /// the next Update send the ladder refresh requests straight away.
    /// </summary>
    public void PvP_Reset()
    {
        PvP_RefreshTime = DateTime.Now;
        PvP_Rank = 0;
        // Zeroes the existing array in place; Clear replaces it instead.
        for (int i = 0; i < PvP_NationExp.Length; i++)
            PvP_NationExp[i] = 0;
        PvP_EnemyInfo = null;
        PvP_EnemyList.Clear();
        PvP_RankList.Clear();
        PvP_RecordList.Clear();

        // Also clears the ladder fields inside RoleData: nation goes to None, and score, win, loss
        // and refresh counts go to zero.
        RoleData.PvP_Nation = ENation.None;
        RoleData.PvP_Score = 0;
        RoleData.PvP_WinCount = 0;
        RoleData.PvP_LoseCount = 0;
        RoleData.PvP_RefreshCount = 0;

        // If any of the five ladder screens is visible, UI_DramaGroup is opened with
        // EDramaGroup.PvP.
        if (MonoSingleton<UIMgr>.Inst.Visible<UI_PvP>() ||
            MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_ChooseEnemy>() ||
            MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_ChooseNation>() ||
            MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_NationInfo>() ||
            MonoSingleton<UIMgr>.Inst.Visible<UI_PvP_Rank>())
        {
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>(EDramaGroup.PvP);
        }
    }

    /// <summary>
    /// Tries to advance the tutorial by one step. The trigger must be the one the current step
    /// expects; otherwise the method returns false and GuideStep is unchanged. On a match, the case
    /// fills in the overlay settings, and the shared tail closes the old overlay, increments the
    /// step, reports it to the server and opens the new overlay. Returns true only when the step
    /// advanced.
    /// </summary>
    public bool NextGuide(EGuideTrigger trigger)
    {
        UI_Welcome uiWelcome = MonoSingleton<UIMgr>.Inst.GetUI<UI_Welcome>() as UI_Welcome;
        UI_CreateRole uiCreateRole = MonoSingleton<UIMgr>.Inst.GetUI<UI_CreateRole>() as UI_CreateRole;
        // No guide is shown while the welcome or role-creation screen is visible. Both screens are
        // dereferenced here, so GetUI must return them.
        if (uiWelcome.Visible || uiCreateRole.Visible)
        {
            MonoSingleton<UIMgr>.Inst.CloseUI<UI_Guide>();
            return false;
        }

        // A finished tutorial only closes any remaining overlay.
        if (Guide_End)
        {
            MonoSingleton<UIMgr>.Inst.CloseUI<UI_Guide>();
            return false;
        }

        // Overlay settings start at these defaults. Steps that only wait for a trigger leave them
        // as they are, so their overlay opens with zero size, empty text and no arrow, and is not
        // modal.
        Vector3 Pos = Vector3.zero;
        int Width = 0;
        int Height = 0;
        bool Punch = false;
        bool Modal = false;
        string Text = string.Empty;
        EGuideTalkPos TalkPos = EGuideTalkPos.Bottom;
        EArrowTween ArrowTween = EArrowTween.None;
        GuideEndCallBack EndCallBack = null;
        bool FullScreen = false;
        // Logs the step before the trigger is compared, so every call with an unfinished tutorial
        // writes one warning line.
        Debug.LogWarning("Guide : " + GuideStep);
        switch (GuideStep)
        {
            // Step 0 uses only the full-screen flag and shows no text.
            case 0:
                if (trigger != EGuideTrigger.DramaGroupStart)
                    return false;
                FullScreen = true;
                break;

            // Steps that set EndCallBack to GuideCallback come back here when the overlay invokes
            // it, because GuideCallback calls NextGuide with UIGuideClick. This is why the step
            // after each such step, up to step 110, waits for UIGuideClick.
            case 1:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                Text = Singleton<GString>.Inst[70633];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 2:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                // Step 2 shows no overlay content of its own; it starts the main screen's tween.
                UI_Main uiMain_2 = (UI_Main)MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>();
                if (uiMain_2 == null)
                    return false;
                uiMain_2.StartTween();
                break;

            // Step 3 is the first pointer step: a modal overlay with a Normal arrow over the first
            // drama group.
            case 3:
                if (trigger != EGuideTrigger.DramaGroupOpen)
                    return false;
                UI_DramaGroup uiDramaGroup = (UI_DramaGroup)MonoSingleton<UIMgr>.Inst.GetUI<UI_DramaGroup>();
                // When the screen a step points at is not open, the step returns false and
                // GuideStep stays as it is, so the next call with the same trigger tries again.
                // Most of the later steps follow this pattern.
                if (uiDramaGroup == null)
                    return false;
                // Highlights the first group entry, DramaGroups[0, 0], taking position and size
                // from its widget.
                Pos = uiDramaGroup.DramaGroups[0, 0].Widget_DramaGroup.transform.position;
                Width = uiDramaGroup.DramaGroups[0, 0].Widget_DramaGroup.width;
                Height = uiDramaGroup.DramaGroups[0, 0].Widget_DramaGroup.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70675];
                break;

            // Start-trigger steps such as this one advance on the trigger alone, and the step
            // after waits for the matching Open trigger: 4 then 5, 6 then 7, 10 then 11, 14 then
            // 15, 18 then 19.
            case 4:
                if (trigger != EGuideTrigger.DramaStart)
                    return false;
                break;

            case 5:
                if (trigger != EGuideTrigger.DramaOpen)
                    return false;
                // uiDrama is dereferenced directly, so GetUI must return it when DramaOpen fires.
                UI_Drama uiDrama = (UI_Drama)MonoSingleton<UIMgr>.Inst.GetUI<UI_Drama>();
                Pos = uiDrama.Dramas[0, 0].Widget_Drama.transform.position;
                Width = uiDrama.Dramas[0, 0].Widget_Drama.width;
                Height = uiDrama.Dramas[0, 0].Widget_Drama.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70676];
                break;

            case 6:
                if (trigger != EGuideTrigger.AssistStart)
                    return false;
                break;

            case 7:
                if (trigger != EGuideTrigger.AssistOpen)
                    return false;
                // Highlights the assist list background with an arrow and text.
                UI_Assist uiAssist = (UI_Assist)MonoSingleton<UIMgr>.Inst.GetUI<UI_Assist>();
                if (uiAssist == null)
                    return false;
                Pos = uiAssist.Sprite_BG.transform.position;
                Width = uiAssist.Sprite_BG.width;
                Height = uiAssist.Sprite_BG.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70663];
                break;

            case 8:
                if (trigger != EGuideTrigger.AssistCheckOpen)
                    return false;
                // TalkPos is set to Bottom explicitly, which is the same as its default.
                Text = Singleton<GString>.Inst[70692];
                TalkPos = EGuideTalkPos.Bottom;
                EndCallBack = GuideCallback;
                break;

            case 9:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                // Points at the Yes button of the friend info screen.
                UI_FriendInfo uiFriendInfo = (UI_FriendInfo)MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendInfo>();
                if (uiFriendInfo == null)
                    return false;
                Pos = uiFriendInfo.Sprite_Button_Yes.transform.position;
                Width = uiFriendInfo.Sprite_Button_Yes.width;
                Height = uiFriendInfo.Sprite_Button_Yes.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                break;

            case 10:
                if (trigger != EGuideTrigger.StageDeployStart)
                    return false;
                break;

            case 11:
                if (trigger != EGuideTrigger.StageDeployOpen)
                    return false;
                Text = Singleton<GString>.Inst[70636];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 12:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_StageStart_Deploy uiStageStart_Deploy_12 = (UI_StageStart_Deploy)MonoSingleton<UIMgr>.Inst.GetUI<UI_StageStart_Deploy>();
                if (uiStageStart_Deploy_12 == null)
                    return false;
                Pos = uiStageStart_Deploy_12.Sprite_BG.transform.position;
                Width = uiStageStart_Deploy_12.Sprite_BG.width;
                Height = uiStageStart_Deploy_12.Sprite_BG.height;
                Punch = true;
                Modal = true;
                EndCallBack = GuideCallback;
                break;

            case 13:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_StageStart_Deploy uiStageStart_Deploy_13 = (UI_StageStart_Deploy)MonoSingleton<UIMgr>.Inst.GetUI<UI_StageStart_Deploy>();
                if (uiStageStart_Deploy_13 == null)
                    return false;
                // Step 13 points at the achievement button with an arrow; the step after it waits
                // for StageAchieveStart.
                Pos = uiStageStart_Deploy_13.Sprite_Button_Achievement.transform.position;
                Width= uiStageStart_Deploy_13.Sprite_Button_Achievement.width;
                Height= uiStageStart_Deploy_13.Sprite_Button_Achievement.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70677];
                TalkPos = EGuideTalkPos.Center;
                break;

            case 14:
                if (trigger != EGuideTrigger.StageAchieveStart)
                    return false;
                break;

            case 15:
                if (trigger != EGuideTrigger.StageAchieveOpen)
                    return false;
                Text = Singleton<GString>.Inst[70637];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 16:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_StageStart_Achievement uiStageStart_Achievement_16 = (UI_StageStart_Achievement)MonoSingleton<UIMgr>.Inst.GetUI<UI_StageStart_Achievement>();
                if (uiStageStart_Achievement_16 == null)
                    return false;
                Pos = uiStageStart_Achievement_16.Sprite_BG.transform.position;
                Width = uiStageStart_Achievement_16.Sprite_BG.width;
                Height = uiStageStart_Achievement_16.Sprite_BG.height;
                Punch = true;
                Modal = true;
                EndCallBack = GuideCallback;
                break;

            case 17:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_StageStart_Achievement uiStageStart_Achievement_17 = (UI_StageStart_Achievement)MonoSingleton<UIMgr>.Inst.GetUI<UI_StageStart_Achievement>();
                if (uiStageStart_Achievement_17 == null)
                    return false;
                Pos = uiStageStart_Achievement_17.Sprite_Button_StartStage.transform.position;
                Width = uiStageStart_Achievement_17.Sprite_Button_StartStage.width;
                Height = uiStageStart_Achievement_17.Sprite_Button_StartStage.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70678];
                TalkPos = EGuideTalkPos.Center;
                break;

            case 18:
                if (trigger != EGuideTrigger.StageStart)
                    return false;
                break;

            case 19:
                if (trigger != EGuideTrigger.StageOpen)
                    return false;
                Text = Singleton<GString>.Inst[70639];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            // Steps 20 to 24 walk across five areas of the stage screen (top, bottom, role, turn,
            // block). Each one is punched and modal and is chained to the next by GuideCallback.
            case 20:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Stage uiStage_20 = (UI_Stage)MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>();
                if (uiStage_20 == null)
                    return false;
                Pos = uiStage_20.Widget_Top.transform.position;
                Width = uiStage_20.Widget_Top.width;
                Height = uiStage_20.Widget_Top.height;
                Punch = true;
                Modal = true;
                Text = Singleton<GString>.Inst[70640];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 21:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Stage uiStage_21 = (UI_Stage)MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>();
                if (uiStage_21 == null)
                    return false;
                Pos = uiStage_21.Widget_Bottom.transform.position;
                Width = uiStage_21.Widget_Bottom.width;
                Height = uiStage_21.Widget_Bottom.height;
                Punch = true;
                Modal = true;
                Text = Singleton<GString>.Inst[70685];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 22:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Stage uiStage_22 = (UI_Stage)MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>();
                if (uiStage_22 == null)
                    return false;
                Pos = uiStage_22.Widget_Role.transform.position;
                Width = uiStage_22.Widget_Role.width;
                Height = uiStage_22.Widget_Role.height;
                Punch = true;
                Modal = true;
                Text = Singleton<GString>.Inst[70686];
                TalkPos = EGuideTalkPos.Top;
                EndCallBack = GuideCallback;
                break;

            case 23:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Stage uiStage_23 = (UI_Stage)MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>();
                if (uiStage_23 == null)
                    return false;
                Pos = uiStage_23.Widget_Turn.transform.position;
                Width = uiStage_23.Widget_Turn.width;
                Height = uiStage_23.Widget_Turn.height;
                Punch = true;
                Modal = true;
                Text = Singleton<GString>.Inst[70687];
                TalkPos = EGuideTalkPos.Top;
                EndCallBack = GuideCallback;
                break;

            case 24:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Stage uiStage_24 = (UI_Stage)MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>();
                if (uiStage_24 == null)
                    return false;
                Pos = uiStage_24.Widget_Block.transform.position;
                Width = uiStage_24.Widget_Block.width;
                Height = uiStage_24.Widget_Block.height;
                Punch = true;
                Modal = true;
                Text = Singleton<GString>.Inst[70688];
                TalkPos = EGuideTalkPos.Top;
                EndCallBack = GuideCallback;
                break;

            case 25:
                // Step 25 accepts StageOpen as well as UIGuideClick, so it can also fire when the
                // stage screen opens. ResetGuideStep rolls steps 26 and 27 back to 25.
                if (trigger != EGuideTrigger.UIGuideClick && trigger != EGuideTrigger.StageOpen)
                    return false;
                UI_Stage uiStage_25 = (UI_Stage)MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>();
                if (uiStage_25 == null)
                    return false;
                Pos = uiStage_25.Widget_Bottom.transform.position;
                Width = uiStage_25.Widget_Bottom.width;
                Height = uiStage_25.Widget_Bottom.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70689];
                TalkPos = EGuideTalkPos.Center;
                break;

            case 26:
                // Any of three dice triggers advances step 26, and step 39 as well; step 52
                // accepts only StageDice and AutoEnemyDice.
                if (trigger != EGuideTrigger.StageDice && trigger != EGuideTrigger.AutoEnemyDice && trigger != EGuideTrigger.AutoAwardDice)
                    return false;
                break;

            // Step 27 fires on StageEnemy and shows text; step 28 then starts the battle
            // transition.
            case 27:
                if (trigger != EGuideTrigger.StageEnemy)
                    return false;
                Text = Singleton<GString>.Inst[70641];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 28:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                // With no enemy (ID 0), the battle fade callback runs directly. Otherwise
                // UI_BattleFade opens with that callback and StageMgr.BattleFadeWait.
                if (Singleton<StageMgr>.Inst.GetEnemyData().ID == 0)
                    Singleton<StageMgr>.Inst.BattleFadeCallback();
                else
                    MonoSingleton<UIMgr>.Inst.OpenUI<UI_BattleFade>(new FadeInCallback(Singleton<StageMgr>.Inst.BattleFadeCallback), Singleton<StageMgr>.Inst.BattleFadeWait);
                break;

            case 29:
                if (trigger != EGuideTrigger.BattleRoundStart)
                    return false;
                UI_Battle uiBattle_29 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_29 == null)
                    return false;
                Pos = uiBattle_29.Widget_Element.transform.position;
                Width = uiBattle_29.Widget_Element.width;
                Height = uiBattle_29.Widget_Element.height;
                Punch = true;
                Modal = true;
                Text = Singleton<GString>.Inst[70642];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 30:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Battle uiBattle_30 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_30 == null)
                    return false;
                Pos = uiBattle_30.Widget_Warriors.transform.position;
                Width = uiBattle_30.Widget_Warriors.width;
                Height = uiBattle_30.Widget_Warriors.height;
                Punch = true;
                Modal = true;
                Text = Singleton<GString>.Inst[70643];
                TalkPos = EGuideTalkPos.Top;
                EndCallBack = GuideCallback;
                break;

            case 31:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Battle uiBattle_31 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_31 == null)
                    return false;
                Pos = uiBattle_31.Widget_HP.transform.position;
                Width = uiBattle_31.Widget_HP.width;
                Height = uiBattle_31.Widget_HP.height;
                Punch = true;
                Modal = true;
                Text = Singleton<GString>.Inst[70644];
                TalkPos = EGuideTalkPos.Top;
                EndCallBack = GuideCallback;
                break;

            case 32:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Battle uiBattle_32 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_32 == null)
                    return false;
                Pos = uiBattle_32.Widget_AtkButton.transform.position;
                Width = uiBattle_32.Widget_AtkButton.width;
                Height = uiBattle_32.Widget_AtkButton.height;
                Punch = true;
                Modal = true;
                Text = Singleton<GString>.Inst[70647];
                TalkPos = EGuideTalkPos.Top;
                EndCallBack = GuideCallback;
                break;

            case 33:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Battle uiBattle_33 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_33 == null)
                    return false;
                Pos = uiBattle_33.Widget_FP.transform.position;
                Width = uiBattle_33.Widget_FP.width;
                Height = uiBattle_33.Widget_FP.height;
                Punch = true;
                Modal = true;
                Text = Singleton<GString>.Inst[70646];
                TalkPos = EGuideTalkPos.Top;
                EndCallBack = GuideCallback;
                break;

            case 34:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Battle uiBattle_34 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_34 == null)
                    return false;
                // Steps 34 and 36 show only the row mask and set DragController.MinItem to 4. The
                // BattleAttack step that follows each of them turns all three masks back on and
                // sets MinItem back to 1.
                Singleton<StageMgr>.Inst.Battle.GuideMask_Row.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_Column.SetActive(false);
                Singleton<StageMgr>.Inst.Battle.GuideMask_All.SetActive(false);
                Singleton<StageMgr>.Inst.Battle.DragController.MinItem = 4;
                Pos = uiBattle_34.Widget_ArrowGuide.transform.position;
                Width = uiBattle_34.Widget_ArrowGuide.width;
                Height = uiBattle_34.Widget_ArrowGuide.height;
                Modal = true;
                ArrowTween = EArrowTween.Horizontal;
                Text = Singleton<GString>.Inst[70648];
                TalkPos = EGuideTalkPos.Top;
                break;

            case 35:
                if (trigger != EGuideTrigger.BattleAttack)
                    return false;
                // Restores the battle masks and the MinItem value set by step 34.
                Singleton<StageMgr>.Inst.Battle.GuideMask_Row.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_Column.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_All.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.DragController.MinItem = 1;
                break;

            case 36:
                if (trigger != EGuideTrigger.BattleRoundStart)
                    return false;
                UI_Battle uiBattle_36 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_36 == null)
                    return false;
                Singleton<StageMgr>.Inst.Battle.GuideMask_Row.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_Column.SetActive(false);
                Singleton<StageMgr>.Inst.Battle.GuideMask_All.SetActive(false);
                Singleton<StageMgr>.Inst.Battle.DragController.MinItem = 4;
                // Loops the same effect on the first left and first right bonus arrows. Step 37
                // removes it by destroying the children of those two transforms.
                EffectController.PlayLoop("Effect_00058", 10, uiBattle_36.Sprite_BonusArrow_Left[0].transform, Vector3.zero, 1f);
                EffectController.PlayLoop("Effect_00058", 10, uiBattle_36.Sprite_BonusArrow_Right[0].transform, Vector3.zero, 1f);
                Pos = uiBattle_36.Widget_ArrowGuide.transform.position;
                Width = uiBattle_36.Widget_ArrowGuide.width;
                Height = uiBattle_36.Widget_ArrowGuide.height;
                Modal = true;
                ArrowTween = EArrowTween.Horizontal;
                Text = Singleton<GString>.Inst[70653];
                TalkPos = EGuideTalkPos.Top;
                break;

            case 37:
                if (trigger != EGuideTrigger.BattleAttack)
                    return false;
                Singleton<StageMgr>.Inst.Battle.GuideMask_Row.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_Column.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_All.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.DragController.MinItem = 1;
                // The masks are restored before the null check, so they are reset even when
                // UI_Battle is absent and the step does not advance.
                UI_Battle uiBattle_37 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_37 == null)
                    return false;
                // Object.Destroy takes effect at the end of the frame, so childCount and
                // GetChild(i) stay stable while this loop runs.
                for (int i = 0; i < uiBattle_37.Sprite_BonusArrow_Left[0].transform.childCount; i++)
                    UnityEngine.Object.Destroy(uiBattle_37.Sprite_BonusArrow_Left[0].transform.GetChild(i).gameObject);
                for (int i = 0; i < uiBattle_37.Sprite_BonusArrow_Right[0].transform.childCount; i++)
                    UnityEngine.Object.Destroy(uiBattle_37.Sprite_BonusArrow_Right[0].transform.GetChild(i).gameObject);
                break;

            // Steps 38 and 51 repeat the bottom-area pointer of step 25 with their own text, but
            // they wait for StageOpen only.
            case 38:
                if (trigger != EGuideTrigger.StageOpen)
                    return false;
                UI_Stage uiStage_38 = (UI_Stage)MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>();
                if (uiStage_38 == null)
                    return false;
                Pos = uiStage_38.Widget_Bottom.transform.position;
                Width = uiStage_38.Widget_Bottom.width;
                Height = uiStage_38.Widget_Bottom.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70652];
                TalkPos = EGuideTalkPos.Center;
                break;

            case 39:
                if (trigger != EGuideTrigger.StageDice && trigger != EGuideTrigger.AutoEnemyDice && trigger != EGuideTrigger.AutoAwardDice)
                    return false;
                break;

            // Step 40 fires on StageAward; the click handled in step 41 collects the award with
            // GetAward(false).
            case 40:
                if (trigger != EGuideTrigger.StageAward)
                    return false;
                Text = Singleton<GString>.Inst[70664];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 41:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                Singleton<StageMgr>.Inst.GetAward(false);
                break;

            case 42:
                if (trigger != EGuideTrigger.BattleRoundStart)
                    return false;
                Text = Singleton<GString>.Inst[70665];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 43:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Battle uiBattle_43 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_43 == null)
                    return false;
                Pos = uiBattle_43.Widget_Enemy.transform.position;
                Width = uiBattle_43.Widget_Enemy.width;
                Height = uiBattle_43.Widget_Enemy.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70666];
                TalkPos = EGuideTalkPos.Center;
                break;

            case 44:
                if (trigger != EGuideTrigger.BattleFocus)
                    return false;
                UI_Battle uiBattle_44 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_44 == null)
                    return false;
                // Steps 44, 47 and 49 show only the column mask, with MinItem 3 and a vertical
                // arrow. The BattleAttack step after each one undoes this. Guide_Focus is true
                // only at step 44.
                Singleton<StageMgr>.Inst.Battle.GuideMask_Row.SetActive(false);
                Singleton<StageMgr>.Inst.Battle.GuideMask_Column.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_All.SetActive(false);
                Singleton<StageMgr>.Inst.Battle.DragController.MinItem = 3;
                Pos = uiBattle_44.Widget_AtkGuide.transform.position;
                Width = uiBattle_44.Widget_AtkGuide.width;
                Height = uiBattle_44.Widget_AtkGuide.height;
                Modal = true;
                ArrowTween = EArrowTween.Vertical;
                break;

            case 45:
                if (trigger != EGuideTrigger.BattleAttack)
                    return false;
                Singleton<StageMgr>.Inst.Battle.GuideMask_Row.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_Column.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_All.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.DragController.MinItem = 1;
                break;

            case 46:
                if (trigger != EGuideTrigger.BattleRoundStart)
                    return false;
                Text = Singleton<GString>.Inst[70667];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 47:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Battle uiBattle_47 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_47 == null)
                    return false;
                Singleton<StageMgr>.Inst.Battle.GuideMask_Row.SetActive(false);
                Singleton<StageMgr>.Inst.Battle.GuideMask_Column.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_All.SetActive(false);
                Singleton<StageMgr>.Inst.Battle.DragController.MinItem = 3;
                Pos = uiBattle_47.Widget_AtkGuide.transform.position;
                Width = uiBattle_47.Widget_AtkGuide.width;
                Height = uiBattle_47.Widget_AtkGuide.height;
                Modal = true;
                ArrowTween = EArrowTween.Vertical;
                Text = Singleton<GString>.Inst[70668];
                TalkPos = EGuideTalkPos.Top;
                break;

            case 48:
                if (trigger != EGuideTrigger.BattleAttack)
                    return false;
                Singleton<StageMgr>.Inst.Battle.GuideMask_Row.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_Column.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_All.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.DragController.MinItem = 1;
                break;

            case 49:
                if (trigger != EGuideTrigger.BattleRoundStart)
                    return false;
                UI_Battle uiBattle_49 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_49 == null)
                    return false;
                Singleton<StageMgr>.Inst.Battle.GuideMask_Row.SetActive(false);
                Singleton<StageMgr>.Inst.Battle.GuideMask_Column.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_All.SetActive(false);
                Singleton<StageMgr>.Inst.Battle.DragController.MinItem = 3;
                Pos = uiBattle_49.Widget_AtkGuide.transform.position;
                Width = uiBattle_49.Widget_AtkGuide.width;
                Height = uiBattle_49.Widget_AtkGuide.height;
                Modal = true;
                ArrowTween = EArrowTween.Vertical;
                Text = Singleton<GString>.Inst[70690];
                TalkPos = EGuideTalkPos.Top;
                break;

            case 50:
                if (trigger != EGuideTrigger.BattleAttack)
                    return false;
                Singleton<StageMgr>.Inst.Battle.GuideMask_Row.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_Column.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.GuideMask_All.SetActive(true);
                Singleton<StageMgr>.Inst.Battle.DragController.MinItem = 1;
                break;

            case 51:
                if (trigger != EGuideTrigger.StageOpen)
                    return false;
                UI_Stage uiStage_51 = (UI_Stage)MonoSingleton<UIMgr>.Inst.GetUI<UI_Stage>();
                if (uiStage_51 == null)
                    return false;
                Pos = uiStage_51.Widget_Bottom.transform.position;
                Width = uiStage_51.Widget_Bottom.width;
                Height = uiStage_51.Widget_Bottom.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70652];
                TalkPos = EGuideTalkPos.Center;
                break;

            case 52:
                if (trigger != EGuideTrigger.StageDice && trigger != EGuideTrigger.AutoEnemyDice)
                    return false;
                break;

            // Steps 53 and 54 repeat the enemy text and battle transition pattern of steps 27 and
            // 28.
            case 53:
                if (trigger != EGuideTrigger.StageEnemy)
                    return false;
                Text = Singleton<GString>.Inst[70679];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 54:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                if (Singleton<StageMgr>.Inst.GetEnemyData().ID == 0)
                    Singleton<StageMgr>.Inst.BattleFadeCallback();
                else
                    MonoSingleton<UIMgr>.Inst.OpenUI<UI_BattleFade>(new FadeInCallback(Singleton<StageMgr>.Inst.BattleFadeCallback), Singleton<StageMgr>.Inst.BattleFadeWait);
                break;

            case 55:
                if (trigger != EGuideTrigger.BattleRoundStart)
                    return false;
                Text = Singleton<GString>.Inst[70670];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 56:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Battle uiBattle_56 = (UI_Battle)MonoSingleton<UIMgr>.Inst.GetUI<UI_Battle>();
                if (uiBattle_56 == null)
                    return false;
                // Disables skills on the battle screen before pointing at the first warrior's star
                // background.
                uiBattle_56.UpdateAllowSkill(false);
                Pos = uiBattle_56.Warriors[0].Sprite_StarBG.transform.position;
                Width = uiBattle_56.Warriors[0].Sprite_StarBG.width;
                Height = uiBattle_56.Warriors[0].Sprite_StarBG.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70680];
                TalkPos = EGuideTalkPos.Bottom;
                break;

            // Step 57 points at the Yes button of the skill check dialog; step 58 then waits for
            // BattleSkill.
            case 57:
                if (trigger != EGuideTrigger.BattleSkillCheck)
                    return false;
                UI_CheckSkill uiCheckSkill = (UI_CheckSkill)MonoSingleton<UIMgr>.Inst.GetUI<UI_CheckSkill>();
                if (uiCheckSkill == null)
                    return false;
                Pos = uiCheckSkill.Sprite_Button_Yes.transform.position;
                Width = uiCheckSkill.Sprite_Button_Yes.width;
                Height = uiCheckSkill.Sprite_Button_Yes.height;
                // Not modal, unlike most pointer steps; steps 67, 88 and 103 are not modal either.
                ArrowTween = EArrowTween.Normal;
                break;

            case 58:
                if (trigger != EGuideTrigger.BattleSkill)
                    return false;
                break;

            case 59:
                if (trigger != EGuideTrigger.StageEndOpen)
                    return false;
                // Steps 59, 60 and 71 take their area from the guide overlay's own
                // Widget_ExcludeMain rather than from another screen.
                UI_Guide uiGuide_59 = (UI_Guide)MonoSingleton<UIMgr>.Inst.GetUI<UI_Guide>();
                if (uiGuide_59 == null)
                    return false;
                Pos = uiGuide_59.Widget_ExcludeMain.transform.position;
                Width = uiGuide_59.Widget_ExcludeMain.width;
                Height = uiGuide_59.Widget_ExcludeMain.height;
                Modal = true;
                break;

            case 60:
                if (trigger != EGuideTrigger.StageEndAchieveOpen)
                    return false;
                UI_Guide uiGuide_60 = (UI_Guide)MonoSingleton<UIMgr>.Inst.GetUI<UI_Guide>();
                if (uiGuide_60 == null)
                    return false;
                Pos = uiGuide_60.Widget_ExcludeMain.transform.position;
                Width = uiGuide_60.Widget_ExcludeMain.width;
                Height = uiGuide_60.Widget_ExcludeMain.height;
                Modal = true;
                break;

            // Steps 61 to 64 cover adding a friend: text first, then the warrior info button, then
            // the accept trigger, then a pointer on the main screen once AddFriendDone fires.
            case 61:
                if (trigger != EGuideTrigger.AddFriendOpen)
                    return false;
                Text = Singleton<GString>.Inst[70693];
                TalkPos = EGuideTalkPos.Bottom;
                EndCallBack = GuideCallback;
                break;

            case 62:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_FriendInfo uiFriendInfo_62 = (UI_FriendInfo)MonoSingleton<UIMgr>.Inst.GetUI<UI_FriendInfo>();
                if (uiFriendInfo_62 == null)
                    return false;
                Pos = uiFriendInfo_62.Sprite_Button_WarriorInfo.transform.position;
                Width = uiFriendInfo_62.Sprite_Button_WarriorInfo.width;
                Height = uiFriendInfo_62.Sprite_Button_WarriorInfo.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                break;

            case 63:
                if (trigger != EGuideTrigger.AddFriendAccept)
                    return false;
                break;

            case 64:
                if (trigger != EGuideTrigger.AddFriendDone)
                    return false;
                UI_Main uiMain_64 = (UI_Main)MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>();
                if (uiMain_64 == null)
                    return false;
                // Steps 64, 72, 83 and 98 use a fixed position and a 100 by 100 area instead of
                // reading a widget. The main screen only has to exist.
                Pos = new Vector3(-0.09375f, -0.8144419f, 0f);
                Width = 100;
                Height = 100;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70673];
                TalkPos = EGuideTalkPos.Center;
                break;

            case 65:
                if (trigger != EGuideTrigger.DrawStart)
                    return false;
                break;

            // Steps 66 and 67 point first at the draw screen's money widget and then at the first
            // button of UI_CheckBox.
            case 66:
                if (trigger != EGuideTrigger.DrawOpen)
                    return false;
                UI_Draw uiDraw = (UI_Draw)MonoSingleton<UIMgr>.Inst.GetUI<UI_Draw>();
                if (uiDraw == null)
                    return false;
                Pos = uiDraw.Widget_Money.transform.position;
                Width = uiDraw.Widget_Money.width;
                Height = uiDraw.Widget_Money.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70691];
                TalkPos = EGuideTalkPos.Bottom;
                break;

            case 67:
                if (trigger != EGuideTrigger.CheckOpen)
                    return false;
                UI_CheckBox uiCheckBox = (UI_CheckBox)MonoSingleton<UIMgr>.Inst.GetUI<UI_CheckBox>();
                if (uiCheckBox == null)
                    return false;
                Pos = uiCheckBox.Sprite_Button_1.transform.position;
                Width = uiCheckBox.Sprite_Button_1.width;
                Height = uiCheckBox.Sprite_Button_1.height;
                ArrowTween = EArrowTween.Normal;
                break;

            case 68:
                if (trigger != EGuideTrigger.FishStart)
                    return false;
                break;

            case 69:
                if (trigger != EGuideTrigger.FishOpen)
                    return false;
                UI_BuyWarrior uiBuyWarrior = (UI_BuyWarrior)MonoSingleton<UIMgr>.Inst.GetUI<UI_BuyWarrior>();
                if (uiBuyWarrior == null)
                    return false;
                Pos = uiBuyWarrior.mSprite_Hand.transform.position;
                Width = uiBuyWarrior.mSprite_Hand.width;
                Height = uiBuyWarrior.mSprite_Hand.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70681];
                TalkPos = EGuideTalkPos.Top;
                break;

            // Step 70 covers the screen with the overlay's Widget_FullScreen after FishAccept,
            // with no text.
            case 70:
                if (trigger != EGuideTrigger.FishAccept)
                    return false;
                UI_Guide uiGuide_70 = (UI_Guide)MonoSingleton<UIMgr>.Inst.GetUI<UI_Guide>();
                if (uiGuide_70 == null)
                    return false;
                Pos = uiGuide_70.Widget_FullScreen.transform.position;
                Width = uiGuide_70.Widget_FullScreen.width;
                Height = uiGuide_70.Widget_FullScreen.height;
                Modal = true;
                break;

            case 71:
                if (trigger != EGuideTrigger.LotteryResult)
                    return false;
                UI_Guide uiGuide_71 = (UI_Guide)MonoSingleton<UIMgr>.Inst.GetUI<UI_Guide>();
                if (uiGuide_71 == null)
                    return false;
                Pos = uiGuide_71.Widget_ExcludeMain.transform.position;
                Width = uiGuide_71.Widget_ExcludeMain.width;
                Height = uiGuide_71.Widget_ExcludeMain.height;
                Modal = true;
                break;

            case 72:
                if (trigger != EGuideTrigger.DrawOpen)
                    return false;
                UI_Main uiMain_72 = (UI_Main)MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>();
                if (uiMain_72 == null)
                    return false;
                Pos = new Vector3(-0.28125f, -0.8153494f, 0f);
                Width = 100;
                Height = 100;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70654];
                TalkPos = EGuideTalkPos.Center;
                break;

            case 73:
                if (trigger != EGuideTrigger.WarriorStart)
                    return false;
                break;

            // Steps 74, 85 and 100 point in turn at the deploy, combine and evolution widgets of
            // the warrior screen.
            case 74:
                if (trigger != EGuideTrigger.WarriorOpen)
                    return false;
                UI_Warrior uiWarrior_74 = (UI_Warrior)MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>();
                if (uiWarrior_74 == null)
                    return false;
                Pos = uiWarrior_74.Widget_Deploy.transform.position;
                Width = uiWarrior_74.Widget_Deploy.width;
                Height = uiWarrior_74.Widget_Deploy.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                break;

            case 75:
                if (trigger != EGuideTrigger.WarriorDeployStart)
                    return false;
                break;

            case 76:
                if (trigger != EGuideTrigger.WarriorDeployOpen)
                    return false;
                Text = Singleton<GString>.Inst[70655];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 77:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_WarriorDeploy uiWarriorDeploy_77 = (UI_WarriorDeploy)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorDeploy>();
                if (uiWarriorDeploy_77 == null)
                    return false;
                Pos = uiWarriorDeploy_77.Deploys[0, 0].Widget_Warriors[1].transform.position;
                Width = uiWarriorDeploy_77.Deploys[0, 0].Widget_Warriors[1].width;
                Height = uiWarriorDeploy_77.Deploys[0, 0].Widget_Warriors[1].height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;

                // Writes through Singleton<GRole>.Inst, which is this same instance, and sets the
                // warrior sort to Time.
                Singleton<GRole>.Inst.GameSetting.WarriorSort = EWarriorBagSort.Time;
                break;

            case 78:
                if (trigger != EGuideTrigger.WarriorBagStart)
                    return false;
                break;

            case 79:
                if (trigger != EGuideTrigger.WarriorBagOpen)
                    return false;
                UI_WarriorBag uiWarriorBag = (UI_WarriorBag)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>();
                if (uiWarriorBag == null)
                    return false;
                // Points at the first bag cell, Warriors[0, 0].
                Pos = uiWarriorBag.Warriors[0, 0].Sprite_StarBG.transform.position;
                Width = uiWarriorBag.Warriors[0, 0].Sprite_StarBG.width;
                Height = uiWarriorBag.Warriors[0, 0].Sprite_StarBG.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                break;

            // Steps 80 and 93 point at the bag's function button after a selection.
            case 80:
                if (trigger != EGuideTrigger.WarriorBagSelect)
                    return false;
                UI_WarriorBag uiWarriorBag_80 = (UI_WarriorBag)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>();
                if (uiWarriorBag_80 == null)
                    return false;
                Pos = uiWarriorBag_80.Sprite_Button_Function.transform.position;
                Width = uiWarriorBag_80.Sprite_Button_Function.width;
                Height = uiWarriorBag_80.Sprite_Button_Function.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                break;

            case 81:
                if (trigger != EGuideTrigger.WarriorDeployStart)
                    return false;
                break;

            case 82:
                if (trigger != EGuideTrigger.WarriorDeployOpen)
                    return false;
                Text = Singleton<GString>.Inst[70656];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 83:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Main uiMain_83 = (UI_Main)MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>();
                if (uiMain_83 == null)
                    return false;
                Pos = new Vector3(-0.28125f, -0.8153494f, 0);
                Width = 100;
                Height = 100;
                Modal = true;
                Text = Singleton<GString>.Inst[70695];
                TalkPos = EGuideTalkPos.Center;
                ArrowTween = EArrowTween.Normal;
                break;

            case 84:
                if (trigger != EGuideTrigger.WarriorStart)
                    return false;
                break;

            case 85:
                if (trigger != EGuideTrigger.WarriorOpen)
                    return false;
                UI_Warrior uiWarrior_85 = (UI_Warrior)MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>();
                if (uiWarrior_85 == null)
                    return false;
                Pos = uiWarrior_85.Widget_Combine.transform.position;
                Width = uiWarrior_85.Widget_Combine.width;
                Height = uiWarrior_85.Widget_Combine.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                break;

            case 86:
                if (trigger != EGuideTrigger.WarriorBagStart)
                    return false;
                break;

            case 87:
                if (trigger != EGuideTrigger.WarriorBagOpen)
                    return false;
                UI_WarriorBag uiWarriorBag_87 = (UI_WarriorBag)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>();
                if (uiWarriorBag_87 == null)
                    return false;
                // Returns false unless slot 0 of layout 0 is a valid warrior index; this check
                // comes before that value is used to index RoleData.Warriors.
                if (!GFunction.Check_Role_WarriorIndex(Singleton<GRole>.Inst.Deploys[0].WarriorIndex[0]))
                    return false;
                // Finds the first bag cell holding the leader's warrior ID, and the flag breaks
                // out of both loops. If no cell matches, Pos stays zero and the overlay is not
                // modal, but the step still advances and the text is still shown.
                bool find_87 = false;
                for (int i = 0; i < uiWarriorBag_87.Warriors.GetLength(0); i++)
                {
                    for (int j = 0; j < uiWarriorBag_87.Warriors.GetLength(1); j++)
                    {
                        if (uiWarriorBag_87.Warriors[i, j].FightData.ID == Singleton<GRole>.Inst.RoleData.Warriors[Singleton<GRole>.Inst.Deploys[0].WarriorIndex[0]].WarriorID)
                        {
                            Pos = uiWarriorBag_87.Warriors[i, j].Sprite_StarBG.transform.position;
                            Width = uiWarriorBag_87.Warriors[i, j].Sprite_StarBG.width;
                            Height = uiWarriorBag_87.Warriors[i, j].Sprite_StarBG.height;
                            Modal = true;
                            ArrowTween = EArrowTween.Normal;
                            find_87 = true;
                        }
                        if (find_87)
                            break;
                    }
                    if (find_87)
                        break;
                }
                Text = Singleton<GString>.Inst[70657];
                break;

            // Steps 88 and 103 point at the Yes button of the selection screen, without making the
            // overlay modal.
            case 88:
                if (trigger != EGuideTrigger.WarriorBagSelect)
                    return false;
                UI_WarriorSelect uiWarriorSelect = (UI_WarriorSelect)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorSelect>();
                if (uiWarriorSelect == null)
                    return false;
                Pos = uiWarriorSelect.Sprite_Button_Yes.transform.position;
                Width = uiWarriorSelect.Sprite_Button_Yes.width;
                Height = uiWarriorSelect.Sprite_Button_Yes.height;
                ArrowTween = EArrowTween.Normal;
                break;

            case 89:
                if (trigger != EGuideTrigger.WarriorCombineStart)
                    return false;
                break;

            case 90:
                if (trigger != EGuideTrigger.WarriorCombineOpen)
                    return false;
                UI_WarriorCombine uiWarriorCombine_90 = (UI_WarriorCombine)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorCombine>();
                if (uiWarriorCombine_90 == null)
                    return false;
                // Points at the first warrior of the combine screen.
                Pos = uiWarriorCombine_90.Warriors[0].Sprite_StarBG.transform.position;
                Width = uiWarriorCombine_90.Warriors[0].Sprite_StarBG.width;
                Height = uiWarriorCombine_90.Warriors[0].Sprite_StarBG.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                Text = Singleton<GString>.Inst[70658];
                break;

            case 91:
                if (trigger != EGuideTrigger.WarriorBagStart)
                    return false;
                break;

            case 92:
                if (trigger != EGuideTrigger.WarriorBagOpen)
                    return false;
                UI_WarriorBag uiWarriorBag_92 = (UI_WarriorBag)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>();
                if (uiWarriorBag_92 == null)
                    return false;
                // find_87 was declared in case 87. A local declared in one switch section is in
                // scope for the whole switch block, and it is assigned here before any read, so
                // this reuse compiles.
                find_87 = false;
                for (int i = 0; i < uiWarriorBag_92.Warriors.GetLength(0); i++)
                {
                    for (int j = 0; j < uiWarriorBag_92.Warriors.GetLength(1); j++)
                    {
                        // Searches for the fixed warrior ID 462 rather than for the leader.
                        if (uiWarriorBag_92.Warriors[i, j].FightData.ID == 462)
                        {
                            Pos = uiWarriorBag_92.Warriors[i, j].Sprite_StarBG.transform.position;
                            Width = uiWarriorBag_92.Warriors[i, j].Sprite_StarBG.width;
                            Height = uiWarriorBag_92.Warriors[i, j].Sprite_StarBG.height;
                            Modal = true;
                            ArrowTween = EArrowTween.Normal;
                            find_87 = true;
                        }
                        if (find_87)
                            break;
                    }
                    if (find_87)
                        break;
                }
                break;

            case 93:
                if (trigger != EGuideTrigger.WarriorBagSelect)
                    return false;
                UI_WarriorBag uiWarriorBag_93 = (UI_WarriorBag)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>();
                if (uiWarriorBag_93 == null)
                    return false;
                Pos = uiWarriorBag_93.Sprite_Button_Function.transform.position;
                Width = uiWarriorBag_93.Sprite_Button_Function.width;
                Height = uiWarriorBag_93.Sprite_Button_Function.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                break;

            case 94:
                if (trigger != EGuideTrigger.WarriorCombineStart)
                    return false;
                break;

            case 95:
                if (trigger != EGuideTrigger.WarriorCombineOpen)
                    return false;
                UI_WarriorCombine uiWarriorCombine_95 = (UI_WarriorCombine)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorCombine>();
                if (uiWarriorCombine_95 == null)
                    return false;
                Pos = uiWarriorCombine_95.Sprite_Button_Combine.transform.position;
                Width = uiWarriorCombine_95.Sprite_Button_Combine.width;
                Height = uiWarriorCombine_95.Sprite_Button_Combine.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                break;

            // Step 96 only waits for WarriorCombineAccept; step 97 shows text on
            // WarriorCombineDone.
            case 96:
                if (trigger != EGuideTrigger.WarriorCombineAccept)
                    return false;
                break;

            case 97:
                if (trigger != EGuideTrigger.WarriorCombineDone)
                    return false;
                Text = Singleton<GString>.Inst[70659];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 98:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                UI_Main uiMain_98 = (UI_Main)MonoSingleton<UIMgr>.Inst.GetUI<UI_Main>();
                if (uiMain_98 == null)
                    return false;
                Pos = new Vector3(-0.28125f, -0.8153494f, 0);
                Width = 100;
                Height = 100;
                Modal = true;
                Text = Singleton<GString>.Inst[70696];
                TalkPos = EGuideTalkPos.Center;
                ArrowTween = EArrowTween.Normal;
                break;

            case 99:
                if (trigger != EGuideTrigger.WarriorStart)
                    return false;
                break;

            case 100:
                if (trigger != EGuideTrigger.WarriorOpen)
                    return false;
                UI_Warrior uiWarrior_100 = (UI_Warrior)MonoSingleton<UIMgr>.Inst.GetUI<UI_Warrior>();
                if (uiWarrior_100 == null)
                    return false;
                Pos = uiWarrior_100.Widget_Evolution.transform.position;
                Width = uiWarrior_100.Widget_Evolution.width;
                Height = uiWarrior_100.Widget_Evolution.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                break;

            case 101:
                if (trigger != EGuideTrigger.WarriorBagStart)
                    return false;
                break;

            case 102:
                if (trigger != EGuideTrigger.WarriorBagOpen)
                    return false;
                UI_WarriorBag uiWarriorBag_102 = (UI_WarriorBag)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorBag>();
                if (uiWarriorBag_102 == null)
                    return false;
                // Same leader lookup as step 87, with different text.
                if (!GFunction.Check_Role_WarriorIndex(Singleton<GRole>.Inst.Deploys[0].WarriorIndex[0]))
                    return false;
                find_87 = false;
                for (int i = 0; i < uiWarriorBag_102.Warriors.GetLength(0); i++)
                {
                    for (int j = 0; j < uiWarriorBag_102.Warriors.GetLength(1); j++)
                    {
                        if (uiWarriorBag_102.Warriors[i, j].FightData.ID == Singleton<GRole>.Inst.RoleData.Warriors[Singleton<GRole>.Inst.Deploys[0].WarriorIndex[0]].WarriorID)
                        {
                            Pos = uiWarriorBag_102.Warriors[i, j].Sprite_StarBG.transform.position;
                            Width = uiWarriorBag_102.Warriors[i, j].Sprite_StarBG.width;
                            Height = uiWarriorBag_102.Warriors[i, j].Sprite_StarBG.height;
                            Modal = true;
                            ArrowTween = EArrowTween.Normal;
                            find_87 = true;
                        }
                        if (find_87)
                            break;
                    }
                    if (find_87)
                        break;
                }
                Text = Singleton<GString>.Inst[70660];
                break;

            case 103:
                if (trigger != EGuideTrigger.WarriorBagSelect)
                    return false;
                UI_WarriorSelect uiWarriorSelect_103 = (UI_WarriorSelect)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorSelect>();
                if (uiWarriorSelect_103 == null)
                    return false;
                Pos = uiWarriorSelect_103.Sprite_Button_Yes.transform.position;
                Width = uiWarriorSelect_103.Sprite_Button_Yes.width;
                Height = uiWarriorSelect_103.Sprite_Button_Yes.height;
                ArrowTween = EArrowTween.Normal;
                break;

            case 104:
                if (trigger != EGuideTrigger.WarriorEvolutionStart)
                    return false;
                break;

            // Text only, with GuideCallback; TalkPos stays at its Bottom default.
            case 105:
                if (trigger != EGuideTrigger.WarriorEvolutionOpen)
                    return false;
                Text = Singleton<GString>.Inst[70661];
                EndCallBack = GuideCallback;
                break;

            case 106:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                // Holds UI_WarriorEvolution and points at its evolution button.
                UI_WarriorEvolution uiWarriorBag_106 = (UI_WarriorEvolution)MonoSingleton<UIMgr>.Inst.GetUI<UI_WarriorEvolution>();
                if (uiWarriorBag_106 == null)
                    return false;
                Pos = uiWarriorBag_106.Sprite_Button_Evolution.transform.position;
                Width = uiWarriorBag_106.Sprite_Button_Evolution.width;
                Height = uiWarriorBag_106.Sprite_Button_Evolution.height;
                Modal = true;
                ArrowTween = EArrowTween.Normal;
                break;

            case 107:
                if (trigger != EGuideTrigger.WarriorEvolutionAccept)
                    return false;
                break;

            case 108:
                if (trigger != EGuideTrigger.WarriorEvolutionDone)
                    return false;
                Text = Singleton<GString>.Inst[70682];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            case 109:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                // Step 109 opens the login award screen; step 110 then waits for the LoginAward
                // trigger.
                MonoSingleton<UIMgr>.Inst.OpenUI<UI_LoginAward>();
                break;

            // Step 110 shows text on LoginAward. Once it advances, the step is 111, so
            // Guide_EndForUrl is already true.
            case 110:
                if (trigger != EGuideTrigger.LoginAward)
                    return false;
                Text = Singleton<GString>.Inst[70694];
                EndCallBack = GuideCallback;
                break;

            case 111:
                if (trigger != EGuideTrigger.UIGuideClick)
                    return false;
                // Opens the drama group screen, whose DramaGroupOpen trigger step 112 waits for.
                MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>();
                break;

            // The last handled step: after it the step becomes 113 and then 255.
            case 112:
                if (trigger != EGuideTrigger.DramaGroupOpen)
                    return false;
                Text= Singleton<GString>.Inst[70674];
                TalkPos = EGuideTalkPos.Center;
                EndCallBack = GuideCallback;
                break;

            // Any step without a case closes the overlay and leaves GuideStep unchanged.
            default:
                MonoSingleton<UIMgr>.Inst.CloseUI<UI_Guide>();
                return false;
        }

        // Closes the previous overlay before the next one is opened below.
        MonoSingleton<UIMgr>.Inst.CloseUI<UI_Guide>();
        // The check against 255 keeps the byte from wrapping: (byte)(255 + 1) would be 0 and
        // restart the tutorial. Example: 112 becomes 113, Guide_End is then true, and the step
        // jumps to 255.
        GuideStep = (GuideStep < 255) ? (byte)(GuideStep + 1) : GuideStep;
        if (Guide_End)
            GuideStep = 255;

        // Reports the new step to the server as one byte with SendMsg(1, 7). Once the tutorial has
        // ended, the value sent is already 255.
        PacketData packet = new PacketData();
        packet.Push((byte)GuideStep);
        MonoSingleton<GProtocol>.Inst.SendMsg(1, 7, packet, false);

        // After the tutorial has ended, the overlay opens only if this step set a callback. Step
        // 112 sets one, so its text is shown; the click then calls NextGuide again, which sees
        // Guide_End and closes the overlay.
        if (!Guide_End || EndCallBack != null)
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_Guide>(Pos, Width, Height, Punch, Modal, Text, TalkPos, ArrowTween, EndCallBack, FullScreen);
        return true;
    }

    /// <summary>
    /// Passed to UI_Guide as EndCallBack; it feeds a click on the overlay back in as the
    /// UIGuideClick trigger.
    /// </summary>
    public void GuideCallback()
    {
        NextGuide(EGuideTrigger.UIGuideClick);
    }

    /// <summary>
    /// Rolls the tutorial back to a checkpoint step. Within the stage range (RoleData step 19 to
    /// 59), it first checks the saved temporary stage: if that stage belongs to another card or is
    /// not drama 1, the step is set to 19 so the stage part starts over.
    /// </summary>
    public void ResetGuideStep()
    {
        if (Guide_Stage)
        {
            // StageTemporary is read through Singleton<GRole>.Inst, which is the same instance as
            // this.
            if (Singleton<GRole>.Inst.GameSetting.StageTemporary.CardID != RoleData.CardId || Singleton<GRole>.Inst.GameSetting.StageTemporary.DramaID != 1)
                GuideStep = 19; // 该角色关卡数据异常，重新开始关卡
        }

        // Each range maps to its first resumable step. For example, 0 to 18 go to 0, 33 goes to
        // 27, 45 goes to 40, 60 goes to 64, 85 goes to 83, and 108 or more go to 255. The targets
        // 0, 64, 72, 83 and 98 are exactly the steps GuideAfterLogin resumes, and the other
        // targets lie in the stage range. Within that range the comparisons read the GameSetting
        // copy through the getter, while every assignment here writes both copies.
        if (GuideStep <= 18)
            GuideStep = 0;
        else if (GuideStep <= 25)
            GuideStep = 19;
        else if (GuideStep <= 27)
            GuideStep = 25;
        else if (GuideStep <= 38)
            GuideStep = 27;
        else if (GuideStep <= 40)
            GuideStep = 38;
        else if (GuideStep <= 51)
            GuideStep = 40;
        else if (GuideStep <= 53)
            GuideStep = 51;
        else if (GuideStep <= 59)
            GuideStep = 53;
        else if (GuideStep <= 68)
            GuideStep = 64;
        else if (GuideStep <= 81)
            GuideStep = 72;
        else if (GuideStep <= 96)
            GuideStep = 83;
        else if (GuideStep <= 107)
            GuideStep = 98;
        else
            GuideStep = 255;
    }

    // 引导加入在登陆时已经开始的引导，需要注意顺序
    public bool GuideAfterLogin(string nextUI = "")
    {
        // Resumes at the five checkpoint steps by passing the trigger each step expects:
        // DramaGroupStart for 0, AddFriendDone for 64, DrawOpen for 72, and UIGuideClick for 83
        // and 98. Returns true whenever the step is one of these, even if NextGuide declined, and
        // false for every other step.
        switch(GuideStep)
        {
            case 0:
                NextGuide(EGuideTrigger.DramaGroupStart);
                return true;

            case 64:
                NextGuide(EGuideTrigger.AddFriendDone);
                return true;

            case 72:
                NextGuide(EGuideTrigger.DrawOpen);
                return true;

            case 83:
                NextGuide(EGuideTrigger.UIGuideClick);
                return true;

            case 98:
                NextGuide(EGuideTrigger.UIGuideClick);
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Sends the stage start request only after Deploy_Check passes and the drama is open.
    /// assistInfo is read for CardID and SaveIndex, so it must not be null.
    /// </summary>
    public void SendStartStage(ushort dramaID, TPlayerInfo assistInfo)
    {
        // Deploy_Check has already shown its own error message, so this returns without showing
        // another.
        if (!Deploy_Check())
            return;

        if (!Drama_IsOpen(dramaID))
        {
            // For a closed drama, the drama group screen is opened and ERR_DramaID is shown;
            // nothing is sent.
            MonoSingleton<UIMgr>.Inst.OpenUI<UI_DramaGroup>();
            MonoSingleton<UIMgr>.Inst.AddErrorMsg(EProtocolResult.ERR_DramaID);
            return;
        }

        // Packet order: drama ID, layout index, whether the assist player is a friend, then the
        // assist SaveIndex. It is sent with SendMsg(4, 1).
        PacketData packet = new PacketData();
        packet.Push(dramaID);
        packet.Push(Deploy_LastIndex);
        packet.Push(Friend_IsFriend(assistInfo.CardID));
        packet.Push(assistInfo.SaveIndex);
        MonoSingleton<GProtocol>.Inst.SendMsg(4, 1, packet, true);
    }
}
