/*
 * Base for per-entry activity data, carrying its group id and function type.
 */
using ProtoMsg;

namespace HotFix_Project.Activity
{
    #region 活动数据基类

    public abstract class BaseActivityFunctionData
    {
        public int GroupId;
        public ActivityFunctionType FType;
    }

    #endregion
}
