/*
 * A tab entry in a paged activity list. It is set up from either an activity-center activity or a
 * notice config. Both paths write one name to the normal and pressed labels and switch on one tag
 * child. Only the activity-center path subscribes to that activity's refresh event, which recounts
 * bonuses and keeps a bonus count badge up to date. Closing the entry clears the activity's
 * refresh handler.
 */
using UnityEngine;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// 有翻页的活动 列表条目
    /// </summary>
    [UiBind("Other/Listitem/Notice/PagingActivityName")]
    public class PagingActivityName : ListitemHandler
    {
        // Normal 名称
        [UiBind("Normal 名称 ")] UIText mTxtNormal;
        // Press 名称
        [UiBind("Press 名称 ")] UIText mTxtPress;
        // 标签
        [UiBind("标签 ")] GameObject mTag;

        /// <summary> 本活动实例 </summary>
        public ActivityCenterActivity ActivityCenterActivity { get; private set; }

        /// <summary> 本活动实例 </summary>
        public ActivityNoticeConfig ActivityNoticeConfig { get; private set; }

        public void InitUi(ActivityCenterActivity activity)
        {
            ActivityCenterActivity = activity;
            SetName(TEXT.Get(ActivityCenterActivity.Data.TabName));
            SetTag(ActivityCenterActivity.Data.TagType);
            // The handler is subscribed before the immediate call, so the badge shows the current
            // count now and follows later refreshes.
            ActivityCenterActivity.OnRefresh += OnRefreshBonusTips;
            OnRefreshBonusTips();
        }

        private void OnRefreshBonusTips()
        {
            var count = ActivityCenterActivity.GetBonusCount();
            // 好友活动读取特别数据赋值
            if (ActivityCenterActivity.Data.ActivityType == (int)ActivityCenterType.Invitation)
            {
                // For invitation activities, the activity's own count is replaced by the friend
                // manager's invitation bonus count.
                count = FriendManager.Instance.Invitation.GetBonusCount();
            }

            // The badge is created lazily, the first time the count is positive. Once created, it
            // is kept and given every later count, including zero.
            if (count > 0)
            {
                if (mBonusTips == null)
                {
                    mBonusTips = CreateListitem<UnitBonusCountTips>(this.gameObject);
                }
            }

            if (mBonusTips != null)
            {
                mBonusTips.SetCount(count);
            }
        }

        public void InitUi(ActivityNoticeConfig activity)
        {
            ActivityNoticeConfig = activity;
            SetName(ActivityNoticeConfig.TabName);
            SetTag(ActivityNoticeConfig.TagType);
        }

        private void SetName(string name)
        {
            mTxtNormal.text = name;
            mTxtPress.text = name;
        }

        private void SetTag(int tagType)
        {
            if (tagType == (int)TagType.None) return;
            // Tag types are 1-based against the children. Type 1 activates child 0 and type 2
            // activates child 1. The None type returns early.
            var child = mTag.transform.GetChild(tagType-1);
            if (null != child)
            {
                child.gameObject.SetActive(true);
            }
        }

        private UnitBonusTips mBonusTips = null;

        /// <summary>
        /// Other tag children and earlier tags are never turned off here.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();

            // 移除自身的绑定
            if (ActivityCenterActivity != null)
            {
                // Assigning null drops every handler on the activity's event, not only this
                // entry's.
                ActivityCenterActivity.OnRefresh = null;
            }
        }
    }
}
