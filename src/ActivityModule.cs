namespace HotFix_Project.Activity
{
    /// <summary>
    /// 活动功能类型
    /// </summary>
    public enum ActivityModule
    {
        /// <summary>
        /// 等级礼包
        /// </summary>
        TimeGiftBag = 1,

        /// <summary>
        /// 每日充值
        /// </summary>
        EverydayRecharge = 2,

        /// <summary>
        /// 充值兑换
        /// </summary>
        RechargeExchange = 3,

        /// <summary>
        /// 累充奖励
        /// </summary>
        Accumulation = 4,

        /// <summary>
        /// 补给商店
        /// </summary>
        TimeSupply = 5,
        /// <summary>
        /// 普通pve活动副本
        /// </summary>
        CommonPVECopy = 6,
        /// <summary>
        /// pve活动副本
        /// </summary>
        ActivityPvE = 7,

        /// <summary>
        /// 宙斯盾
        /// </summary>
        Aegis = 8,

        /// <summary>
        /// 国庆节
        /// </summary>
        NationalDay2020 = 9,

        /// <summary>
        /// 种子送礼
        /// </summary>
        Seed = 10,

        /// <summary>
        /// 首充
        /// </summary>
        FirstRecharge = 11,

        /// <summary>
        /// 活动中心 集会福利
        /// </summary>
        ActivityCenterAssemblyWelfare = 12,

        /// <summary>
        /// 战斗行动
        /// </summary>
        BattleAction = 13,

        /// <summary>
        /// 挑战副本，跨天重置
        /// </summary>
        ChallengeCopy = 14,

        /// <summary>
        /// 小队游戏
        /// </summary>
        GameTeam = 15,

        /// <summary>
        /// 邀请好友
        /// </summary>
        InviteFriend = 16,

        /// <summary>
        /// 问卷
        /// </summary>
        Questionnaire = 17,
    }

    /// <summary>
    /// The numbering differs from TimePhase: here 0 is Finished, not the not-yet-open state.
    /// </summary>
    public enum ActivityOpenState
    {
        Finished = 0,//已结束 
        UnOpened = 1,//未开启
        Opening = 2, //进行中
    }

    /// <summary>
    /// Zero is None, so a default value means no notice kind is set.
    /// </summary>
    public enum NoticeType
    {
        None = 0,
        WebCDKEY = 1,
        CDKEY = 2,
    }

    /// <summary>
    /// Starts at 1 with no zero member, so default(PackateProbability) names no drop mode.
    /// </summary>
    public enum PackateProbability
    {
        All = 1,
        One = 2,
        Random = 3,
    }
}
