/*
 * Base for activity functions: Init stores the module, activity and group ids, and subclasses
 * override it while calling base. Refresh notifies OnRefresh listeners, and the server-push and
 * bonus-count hooks default to nothing and 0.
 */
using System;
using UnityEngine;

namespace HotFix_Project.Activity
{
    public abstract class BaseActivityFunction : BaseObject
    {
        public int ModuleId;
        public int ActivityId;
        public int GroupId;
        public Action OnRefresh;

        public virtual void Init(int module, int activityId, int group = 0)
        {
            ModuleId = module;
            ActivityId = activityId;
            GroupId = group;
        }

        public void Refresh()
        {
            if (OnRefresh != null)
            {
                OnRefresh();
            }
        }

        public virtual void SetDataFromServerPush(byte[] data, int groupId = 0)
        {
        }

        // 用于判定是否有待领取的东西，用于前端红点判定
        public virtual int GetBonusCount()
        {
            return 0;
        }
    }
}
