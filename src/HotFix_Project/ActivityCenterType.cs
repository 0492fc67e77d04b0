namespace HotFix_Project
{
    /// <summary>
    /// Activity-centre tab types, the ActivityType column of the centre task table. The values are
    /// those of PageActivityCenter.ActivityConfig.
    /// </summary>
    public enum ActivityCenterType
    {
        /// <summary>
        /// 开服基金
        /// </summary>
        Foundation = 7,
        /// <summary>
        /// 好友邀请
        /// </summary>
        Invitation = 8,
    }
}
