namespace HotFix_Project
{
    /// <summary>
    /// 内置的活动api接口
    /// </summary>
    public enum ActivityApi
    {
        /// <summary>
        /// Zero means no API is set, so a default-initialized field reads as None rather than as a
        /// real call.
        /// </summary>
        None = 0,

        /// <summary>
        /// info
        /// </summary>
        Api_1 = 1,
        /// <summary>
        /// 活动信息 
        /// </summary>
        Api_2 = 2,
        Api_3 = 3,
        Api_4 = 4,
        Api_5 = 5,
        Api_6 = 6,
        /// <summary>
        /// 副本活动
        /// </summary>
        Api_7 = 7,
        /// <summary>
        /// 活动信息
        /// </summary>
        Api_8 = 8,
        Api_9 = 9,
        Api_10 = 10,
        Api_11 = 11,
        Api_12 = 12,
        /// <summary>
        /// 活动副本信息 
        /// </summary>
        Api_13 = 13,
        Api_14 = 14,
        Api_15 = 15,
        Api_16 = 16,
        /// <summary>
        /// 玩家id 
        /// </summary>
        Api_17 = 17,
        Api_18 = 18,
        Api_19 = 19,
        /// <summary>
        /// 其他模块调用过来的
        /// </summary>
        Api_20 = 20,
        /// <summary>
        /// 充值前调用
        /// </summary>
        Api_21 = 21,
        /// <summary>
        /// 购买礼包后调用
        /// </summary>
        Api_22 = 22,
        /// <summary>
        /// These four and APi_27 spell the prefix as "APi", so a lookup by name must match that
        /// casing exactly.
        /// </summary>
        APi_23 = 23,
        APi_24 = 24,
        APi_25 = 25,
        APi_26 = 26,
        APi_27 = 27,
        /// <summary>
        /// The values run unbroken from 1 to 28; a new entry appended after this one keeps that
        /// order.
        /// </summary>
        Api_28 = 28,
    }
    /// <summary>
    /// Starts at 1 with no zero member, so default(ActivityFilter) matches none of the named
    /// filters.
    /// </summary>
    public enum ActivityFilter
    {
        NewServer = 1,
        OldServer = 2,
        // 合并活动
        All = 3,
        /// <summary>
        /// 活动开服天数七天之后
        /// </summary>
        GreaterEqual = 4,
        /// <summary>
        /// 活动开服天数七天前
        /// </summary>
        Less = 5,
    }
    /// <summary>
    /// Values are implicit, giving None = 0, VIP = 1, SVIP = 2; inserting a member here would shift
    /// the later ones.
    /// </summary>
    public enum ActivityVip
    {
        None,
        VIP,      // 体验vip
        SVIP      // 真实vip
    }
}
