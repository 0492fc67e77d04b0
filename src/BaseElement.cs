/*
 * Base list element bound to one activity function entry. InitData stores the entry, and the two
 * empty Refresh overloads let subclasses redraw from plain or numeric input. The element filters
 * in BaseActivityWidget match on the stored entry's FType and GroupId.
 */
using System;
using UnityEngine;

namespace HotFix_Project.Activity
{
    public abstract class BaseElement : ListitemHandler
    {
        public BaseActivityFunctionData mFunctionData;

        /// <summary> 当数据变化时，调用该方法去刷新界面 </summary>
        public virtual void InitData(BaseActivityFunctionData data,
        System.Action<int, System.Action, System.Action> action = null, object param = null)
        {
            mFunctionData = data;
        }

        public virtual void Refresh(object param = null)
        {
            
        }
        
        public virtual void Refresh(int numParam, object param = null)
        {
            
        }

        /// <summary>
        /// Unlike the widget version, this does not track the tiles it creates, so the element has
        /// no list to close them from later.
        /// </summary>
        protected void CreateRewardItem<T>(GameObject content, int[] rewards, int[] counts, string itemBg = "")
        where T : ActivityShowItemCommon
        {
            for (var i = 0; i < rewards.Length; i++)
            {
                var item = CreateListitem<T>(content);
                item.InitData(rewards[i], counts[i], itemBg);
            }
        }
    }
}
