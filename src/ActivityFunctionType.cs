namespace HotFix_Project.Activity
{
    /// <summary>
    /// Unlike ActivityModule, this enum starts at 0, so a default value reads as Sign.
    /// </summary>
    public enum ActivityFunctionType
    {
        /// <summary>
        /// 签到
        /// </summary>
        Sign = 0,

        /// <summary>
        /// 礼包
        /// </summary>
        Gift = 1,

        /// <summary>
        /// 进度礼包
        /// </summary>
        ProgressGift = 2,

        /// <summary>
        /// 任务
        /// </summary>
        Mission = 3,

        /// <summary>
        /// 商品
        /// </summary>
        Goods = 4,

        /// <summary>
        /// 购买
        /// </summary>
        Purchase = 5,

        /// <summary>
        /// 题库
        /// </summary>
        Question = 6,

        /// <summary>
        /// 活动副本
        /// </summary>
        Challenge = 7,

        /// <summary>
        /// 圣诞彩蛋
        /// </summary>
        Lottery = 8,

        /// <summary>
        /// 其他
        /// </summary>
        Other = 9,
    }
}
