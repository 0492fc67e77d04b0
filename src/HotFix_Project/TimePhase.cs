namespace HotFix_Project
{
    /// <summary>
    /// Unopen is 0, so a default-initialized phase reads as not yet open.
    /// </summary>
    public enum TimePhase
    {
        /// <summary>
        /// 标识：活动未开启
        /// </summary>
        Unopen = 0,
        /// <summary>
        /// 标识：活动可进行
        /// </summary>
        Performable = 1,
        /// <summary>
        /// 标识：活动已结束
        /// </summary>
        Expired = 2,
    }

    /// <summary>
    /// Starts at 1 with no zero member, so default(TimeRule) names no rule.
    /// </summary>
    public enum TimeRule
    {
        /// <summary>
        /// 标识：开服时间
        /// </summary>
        OpenServerTime = 1,
        /// <summary>
        /// 标识：角色时间
        /// </summary>
        RoleCreateTime = 2,
        /// <summary>
        /// 标识：表时间
        /// </summary>
        TableTime = 3,
        /// <summary>
        /// 标识：合服时间 (特殊)
        /// </summary>
        Special = 4,
        /// <summary>
        /// 角色创建时间 延长
        /// </summary>
        RoleCreateTimeEx = 5,
    }
}
