/*
 * Keeps the player's settings and the current stage's temporary progress in memory and mirrors
 * each change into Unity PlayerPrefs. The constructor loads every value from its preference key,
 * and each property setter writes its key back straight away. The audio and notification setters
 * also call AudioMgr or NotificationsSys. The stage data is stored as one JSON string and
 * rewritten only when SetStageTemporary changes something. StageAwardTable is rebuilt from that
 * data whenever the whole stage object is replaced, so lookups by grid index stay in step with
 * GridAwards.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 记录玩家设置
/// </summary>
public class TGameSetting
{
    #region 放入Palyer Preferences的东西
    //登录方式
    private ELoginKind mLoginKind;
    //免费账号
    private string mStoreAccount;
    //账号
    private string mAccount;
    //密码
    private string mPassWord;
    //声音开关
    private bool mEnableMusic;
    //音效开关
    private bool mEnableSound;
    //PvP推送开关
    private bool mEnablePvPPush;
    //体力推送开关
    private bool mEnableEnergyPush;
    //活动推送开关
    private bool mEnableEventPush;
    //战士排序方式
    private EWarriorBagSort mWarriorSort;
    //引导标志
    private byte mGuideStep;
    //自动战标志
    private bool mAutoBattle;
    #endregion

    /// <summary>
    /// 关卡格子奖励对应表，跟mStageTemporary.GridAwards配合使用，Key为格子的索引，Value为GridAwards数组的下标索引
    /// </summary>
    public Dictionary<ushort, ushort> StageAwardTable = new Dictionary<ushort, ushort>();
    //当前关卡临时数据
    private TStageTemporary mStageTemporary;
    
    /// <summary>
    /// 构造
    /// </summary>
    public TGameSetting()
    {
        //读取PlayerPrefs中的设置
        mLoginKind = (ELoginKind)PlayerPrefs.GetInt("LoginKind", 0);
        mStoreAccount = PlayerPrefs.GetString("StoreAccount", string.Empty);
        mAccount = PlayerPrefs.GetString("Account", string.Empty);
        mPassWord = PlayerPrefs.GetString("PassWord", string.Empty);
        // Missing keys fall back to these defaults: music, sound, energy push and event push start
        // on, while PvP push and auto battle start off.
        mEnableMusic = PlayerPrefs.GetInt("EnableMusic", 1) == 1;
        mEnableSound = PlayerPrefs.GetInt("EnableSound", 1) == 1;
        mEnablePvPPush = PlayerPrefs.GetInt("EnablePvPPush", 0) == 1;
        mEnableEnergyPush = PlayerPrefs.GetInt("EnableEnergyPush", 1) == 1;
        mEnableEventPush = PlayerPrefs.GetInt("EnableEventPush", 1) == 1;
        mWarriorSort = (EWarriorBagSort)PlayerPrefs.GetInt("WarriorSort", 0);
        // The stored int is cast to byte, so a saved value above 255 wraps around; for example,
        // 256 becomes 0.
        mGuideStep = (byte)PlayerPrefs.GetInt("GuideStep", 0);
        mAutoBattle = PlayerPrefs.GetInt("AutoBattle", 0) == 1;

        //读取关卡临时数据
        string stageTemporaryString = PlayerPrefs.GetString("StageTemporary", string.Empty);     //取得关卡临时数据字符串
        // An empty string means no stage was saved, so a fresh TStageTemporary is used instead of
        // deserializing.
        mStageTemporary = stageTemporaryString == string.Empty ? new TStageTemporary() : JsonConvert.DeserializeObject<TStageTemporary>(stageTemporaryString);
        // This must run after mStageTemporary is set, because the table is built from its
        // GridAwards.
        UpdateStageAwardTable();
    }

    public ELoginKind LoginKind
    {
        set
        {
            mLoginKind = value;
            PlayerPrefs.SetInt("LoginKind", (int)mLoginKind);
        }

        get { return mLoginKind; }
    }

    public string StoreAccount
    {
        set
        {
            mStoreAccount = value;
            PlayerPrefs.SetString("StoreAccount", mStoreAccount);
        }

        get { return mStoreAccount; }
    }

    public string Account
    {
        set
        {
            mAccount = value;
            PlayerPrefs.SetString("Account", mAccount);
        }

        get { return mAccount; }
    }

    public string PassWord
    {
        set
        {
            mPassWord = value;
            // The password is kept for this run only; the preferences keep none.
            PlayerPrefs.SetString("PassWord", string.Empty);
        }

        get { return mPassWord; }
    }

    public bool EnableMusic
    {
        set
        {
            // Returning on an unchanged value keeps the preference write and the AudioMgr call
            // from repeating.
            if (mEnableMusic == value)
            {
                return;
            }

            mEnableMusic = value;
            PlayerPrefs.SetInt("EnableMusic", value ? 1 : 0);
            // AudioMgr receives the inverse of the new flag, so enabling music passes false.
            Singleton<AudioMgr>.Inst.SwitchMusic(!value);
        }

        get { return mEnableMusic; }
    }

    public bool EnableSound
    {
        set
        {
            if (mEnableSound == value)
            {
                return;
            }

            mEnableSound = value;
            PlayerPrefs.SetInt("EnableSound", value ? 1 : 0);
            Singleton<AudioMgr>.Inst.SwitchSound(!value);
        }

        get { return mEnableSound; }
    }

    public bool EnablePvPPush
    {
        set
        {
            mEnablePvPPush = value;
            PlayerPrefs.SetInt("EnablePvPPush", mEnablePvPPush ? 1 : 0);
        }

        get { return mEnablePvPPush; }
    }

    public bool EnableEnergyPush
    {
        set
        {
            mEnableEnergyPush = value;
            PlayerPrefs.SetInt("EnableEnergyPush", mEnableEnergyPush ? 1 : 0);
            // Changing this flag makes NotificationsSys recompute its notification times at once,
            // so a disabled push type can be dropped from the schedule.
            Singleton<NotificationsSys>.Inst.UpdateNotificationTime();
        }

        get { return mEnableEnergyPush; }
    }

    public bool EnableEventPush
    {
        set
        {
            mEnableEventPush = value;
            PlayerPrefs.SetInt("EnableEventPush", mEnableEventPush ? 1 : 0);
            Singleton<NotificationsSys>.Inst.UpdateNotificationTime();
        }

        get { return mEnableEventPush; }
    }

    public EWarriorBagSort WarriorSort
    {
        set
        {
            mWarriorSort = value;
            PlayerPrefs.SetInt("WarriorSort", (int)mWarriorSort);
        }

        get { return mWarriorSort; }
    }

    public byte GuideStep
    {
        set
        {
            mGuideStep = value;
            PlayerPrefs.SetInt("GuideStep", (int)mGuideStep);
        }

        get { return mGuideStep; }
    }

    public bool AutoBattle
    {
        set
        {
            mAutoBattle = value;
            PlayerPrefs.SetInt("AutoBattle", mAutoBattle ? 1 : 0);
        }

        get { return mAutoBattle; }
    }

    public TStageTemporary StageTemporary
    {
        get { return mStageTemporary; }
    }
    /// <summary>
    /// 设置关卡临时数据
    /// 注意：参数为-1（血量为负数）时表示不修改该项，有变化时才写入记录
    /// </summary>
    public void SetStageTemporary(int dramaID = -1,
                                  int stepCount = -1,
                                  int killCount = -1,
                                  int pvpCount = -1,
                                  int cashCount = -1,
                                  int skillCount = -1,
                                  long roundCount = -1,
                                  bool haveBattle = false,
                                  int fightPoint = -1,
                                  long healthPoint = -1,
                                  int nowGridIndex = -1,
                                  int addAwardGridIndex = -1,
                                  int removeAwardGridIndex = -1,
                                  int getAwardGridIndex = -1,
                                  int useSkillIndex = -1,
                                  int[] dice = null,
                                  TStageTemporary stageTemporary = null)
    {
        // Set by any branch that changes data; only then is the JSON written, so calls with
        // nothing new skip serialization.
        bool saveFlag = false;      //是否写入记录

        // -1 is the 'leave unchanged' sentinel. A value equal to the stored one is also skipped,
        // so saveFlag stays false.
        if (dramaID != -1 && mStageTemporary.DramaID != dramaID)
        {
            mStageTemporary.DramaID = (ushort)dramaID;
            saveFlag = true;
        }
        if (stepCount != -1 && mStageTemporary.StepCount != stepCount)
        {
            // The int is cast to ushort unchecked, so values outside 0 to 65535 wrap; for example,
            // 65537 is stored as 1.
            mStageTemporary.StepCount = (ushort)stepCount;
            saveFlag = true;
        }
        if (killCount != -1 && mStageTemporary.KillCount != killCount)
        {
            mStageTemporary.KillCount = (ushort)killCount;
            saveFlag = true;
        }
        if (pvpCount != -1 && mStageTemporary.PvPCount != pvpCount)
        {
            mStageTemporary.PvPCount = (ushort)pvpCount;
            saveFlag = true;
        }
        if (cashCount != -1 && mStageTemporary.CashCount != cashCount)
        {
            mStageTemporary.CashCount = (ushort)cashCount;
            saveFlag = true;
        }
        if (skillCount != -1 && mStageTemporary.SkillCount != skillCount)
        {
            mStageTemporary.SkillCount = (ushort)skillCount;
            saveFlag = true;
        }
        if (roundCount != -1 && mStageTemporary.RoundCount != roundCount)
        {
            // roundCount is a long narrowed to uint, and this is done before useSkillIndex is
            // handled, so a skill used in the same call records the new round.
            mStageTemporary.RoundCount = (uint)roundCount;
            saveFlag = true;
        }

        // This flag can only be switched on here; passing false never clears it.
        if (haveBattle && !mStageTemporary.HaveBattle)
        {
            mStageTemporary.HaveBattle = true;
            saveFlag = true;
        }

        if (fightPoint != -1 && mStageTemporary.FP != fightPoint)
        {
            mStageTemporary.FP = (ushort)fightPoint;
            saveFlag = true;
        }
        // Any negative health value, not just -1, counts as 'no change'.
        if (healthPoint >= 0 && mStageTemporary.HP != healthPoint)
        {
            mStageTemporary.HP = (uint)healthPoint;
            saveFlag = true;
        }
        if (nowGridIndex != -1 && mStageTemporary.NowGridIndex != nowGridIndex)
        {
            mStageTemporary.NowGridIndex = (ushort)nowGridIndex;
            saveFlag = true;
        }

        // The award is marked only when the grid is the award's own starting grid. The extra grids
        // in the final award's five-grid range are found in the table but fail the equality test,
        // so they mark nothing.
        if (getAwardGridIndex != -1 && StageAwardTable.ContainsKey((ushort)getAwardGridIndex) && mStageTemporary.GridAwards[StageAwardTable[(ushort)getAwardGridIndex]].GridIndex == getAwardGridIndex)
        {
            mStageTemporary.GridAwards[StageAwardTable[(ushort)getAwardGridIndex]].Get = true;
            saveFlag = true;
        }

        if (addAwardGridIndex != -1)
        {
            // A slot holding 0 counts as free, and the first free slot takes the index. If all
            // slots are full, nothing is stored and nothing is saved.
            for (int i = 0; i < mStageTemporary.ChooseAwardGridIndex.Length; i++)
            {
                if (mStageTemporary.ChooseAwardGridIndex[i] == 0)
                {
                    mStageTemporary.ChooseAwardGridIndex[i] = (ushort)addAwardGridIndex;
                    saveFlag = true;
                    break;
                }
            }
        }
        if (removeAwardGridIndex != -1)
        {
            // Only the first slot holding this index is cleared, so a duplicate entry needs a
            // second call.
            for (int i = 0; i < mStageTemporary.ChooseAwardGridIndex.Length; i++)
            {
                if (mStageTemporary.ChooseAwardGridIndex[i] == (ushort)removeAwardGridIndex)
                {
                    //清除已奖励的格子
                    mStageTemporary.ChooseAwardGridIndex[i] = 0;
                    saveFlag = true;
                    break;
                }
            }
        }
        if (useSkillIndex >= 0 && useSkillIndex < mStageTemporary.UseSkillRound.Length)
        {
            // The skill slot records the round count as it stands now. An out-of-range index is
            // ignored silently.
            mStageTemporary.UseSkillRound[useSkillIndex] = mStageTemporary.RoundCount;
            saveFlag = true;
        }

        if (dice != null)
        {
            // The caller's array is stored as given, not copied, so later changes to it also
            // change the saved dice once the data is next serialized.
            mStageTemporary.Dice = dice;
            saveFlag = true;
        }

        // The replacement is applied after every field update. Field arguments passed in the same
        // call change the old object and are discarded along with it.
        if (stageTemporary != null)
        {
            //直接整个替换，目前用来当关卡开始初始化数据时使用
            mStageTemporary = stageTemporary;
            saveFlag = true;

            //更新关卡与奖励对应表
            UpdateStageAwardTable();
        }

        // The whole stage object is serialized again, not just the changed fields.
        if (saveFlag)
        {
            //写入变化
            PlayerPrefs.SetString("StageTemporary", JsonConvert.SerializeObject(mStageTemporary));
        }
    }

    /// <summary>
    /// 更新关卡与奖励对应表，在关卡临时数据mStageTemporary因为整个替换而变化时需要执行
    /// </summary>
    private void UpdateStageAwardTable()
    {
        // Clearing first removes entries from a replaced stage, so old grid indexes cannot point
        // at the new GridAwards list.
        StageAwardTable.Clear();    //清除已有列表

        //构建格子与奖励对应表
        for (ushort i = 0; i < mStageTemporary.GridAwards.Count; i++)
        {
            // For example, with awards at grids 3, 7 and 20, the table maps 3 to 0 and 7 to 1, and
            // grids 20 to 24 all map to 2.
            int range = i < mStageTemporary.GridAwards.Count - 1 ? 1 : 5;       //范围值，中间的奖励有1个格子的范围，而最后一个为结局奖励则是5个格子的范围
            for (ushort j = 0; j < range; j++)
            {
                //遍历范围内的格子，并与奖励对应
                ushort gridIndex = (ushort)(mStageTemporary.GridAwards[i].GridIndex + j);       //范围内的格子的索引
                // When ranges overlap, the award added first keeps the grid, and later awards do
                // not overwrite it.
                if (!StageAwardTable.ContainsKey(gridIndex))
                {
                    StageAwardTable.Add(gridIndex, i);
                }
            }
        }
    }
}
