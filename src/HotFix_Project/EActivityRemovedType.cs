namespace HotFix_Project
{
    /// <summary>
    /// Kind of an old-style activity start time, the uiType of Activity_StartTime.
    /// </summary>
    public enum EActivityRemovedType
    {
        /// <summary>
        /// 活动中心
        /// </summary>
        EActivityCenter = 1,
        /// <summary>
        /// 新手登录
        /// </summary>
        ENoviceLogIn = 2,
        /// <summary>
        /// 综合活动
        /// </summary>
        EOperatingActivity = 3,
    }
}
