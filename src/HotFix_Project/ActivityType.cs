namespace HotFix_Project
{
    /// <summary>
    /// Kind of interface reported to the server by Hf_ActivityManager.SendTouch.
    /// </summary>
    public enum ActivityType
    {
        /// <summary>
        /// 活动中心
        /// </summary>
        ActivityCenter = 1,
        /// <summary>
        /// 公告
        /// </summary>
        Notice = 2,
        /// <summary>
        /// 新手登录
        /// </summary>
        NoviceLogin = 3,
        /// <summary>
        /// 折扣道具. The value is also the ApiName of a discount task (ActivityApi.Api_4), which
        /// PageCompositeActivity shows with its own sale list item.
        /// </summary>
        SaleActivity = 4,
        /// <summary>
        /// 综合活动
        /// </summary>
        CompositeActivity = 5,
    }
}
