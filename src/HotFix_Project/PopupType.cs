namespace HotFix_Project
{
    /// <summary>
    /// How often an activity page pops up at login, read from the main table's Popup column.
    /// NOT is 0, so an unset column never pops up.
    /// </summary>
    public enum PopupType
    {
        /// <summary>
        /// 不弹出
        /// </summary>
        NOT = 0,
        /// <summary>
        /// 每天弹出一次
        /// </summary>
        ONE_DAY = 1,
        /// <summary>
        /// 只弹出一次
        /// </summary>
        ONE_LIFE = 2,
        /// <summary>
        /// 每次登录都弹出
        /// </summary>
        EACH_TIME = 3,
    }
}
