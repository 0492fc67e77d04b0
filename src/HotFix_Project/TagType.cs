namespace HotFix_Project
{
    /// <summary>
    /// Tab tag shown on an activity-centre tab. Tag n above None shows the n-th child of the tag
    /// node.
    /// </summary>
    public enum TagType
    {
        /// <summary>
        /// 无标签
        /// </summary>
        None = 0,
    }
}
