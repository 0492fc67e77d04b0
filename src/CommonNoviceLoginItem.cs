/*
 * Base class for one day's cell in the novice sign-in list. InitData fills the shared day label,
 * reward slots two and three, the description and the today highlight. It then adds Refresh to the
 * public OnRefresh delegate, so the owning page can later redraw only the claimed state.
 * Subclasses override InitData, call the base first, and then fill reward slot one themselves.
 * OnClose clears the delegate so no caller keeps reaching a closed cell.
 */
using System;
using ProtoBuf;
using ProtoMsg;
using HotFix_Project.Manager;
using UnityEngine;


/// <summary>
/// 
/// 两个页面如下的公共部分
/// Other/PageNoviceLogin7 新手签到七日页面
/// Other/ElementNoviceLoginSevenDay 新手签到七日元素container部分
/// 
/// </summary>
namespace HotFix_Project.Activity
{
    public abstract class CommonNoviceLoginItem : ListitemHandler
    {
        [UiBind("第几天 文本")]
        protected UIText mDay = null;
        [UiBind("道具2")]
        protected UIImage mIcon2 = null;
        [UiBind("道具3")]
        protected UIImage mIcon3 = null;
        [UiBind("道具1数量")]
        protected UIText mItemNum1 = null;
        [UiBind("道具2数量")]
        protected UIText mItemNum2 = null;
        [UiBind("道具3数量")]
        protected UIText mItemNum3 = null;
        [UiBind("已领取")]
        protected GameObject mGained = null;

        [UiBind("特效 节点")]
        protected GameObject mEffect = null;

        [UiBind("描述 文本")]
        protected UIText mDescText = null;

        /// <summary>
        /// Kept so Refresh can re-read IsGain after the page flips it; Refresh therefore needs
        /// InitData to have run first.
        /// </summary>
        NoviceLoginTask mTask;

        public Action OnRefresh;
        /// <summary>
        /// 初始化共享部分数据初始化
        /// </summary>
        /// <param name="task"></param>
        public virtual void InitData(NoviceLoginTask task)
        {
            mTask = task;

            mDay.text = task.Data.Day;

            TablePropData.tData propData2 = TableManager.GetPropDataInfo(task.Data.Reward2);
            TablePropData.tData propData3 = TableManager.GetPropDataInfo(task.Data.Reward3);
            // If either reward row is missing from the prop table, the method returns here.
            // Counts, tips, description, highlight and the OnRefresh hookup are then all skipped
            // for this cell.
            if (null == propData2 || null == propData3)
            {
                DebugUtils.LogError("OperatingSign 表道具id错误！");
                return;
            }

            mItemNum1.text = task.Data.Num1;
            mIcon2.UISet(propData2.SIcon, UIConst.ClassType.Props);
            mItemNum2.text = task.Data.Num2;
            mIcon3.UISet(propData3.SIcon, UIConst.ClassType.Props);
            mItemNum3.text = task.Data.Num3;

            ActivityUtils.ShowItemTips(mIcon2.gameObject, task.Data.Reward2, task.Data.Num2);
            ActivityUtils.ShowItemTips(mIcon3.gameObject, task.Data.Reward3, task.Data.Num3);
            mDescText.text = TEXT.Get(task.Data.Title);

            NoviceLogin activity;
            if (Hf_ActivityManager.Instance.NoviceLogins.TryGetValue(task.ActivityId, out activity))
            {
                // Only the cell whose day equals the activity's CurDay turns its effect on. If the
                // activity is not in the manager's map, the node keeps whatever state it already
                // had.
                mEffect.gameObject.SetActive(task.Data.Day == activity.CurDay);
            }

            // Each InitData call adds Refresh again, so initialising the same instance twice makes
            // one OnRefresh call run Refresh twice.
            OnRefresh += Refresh;
            Refresh();
        }

        //显示已领取
        protected virtual void Refresh()
        {
            if (mTask.IsGain)
            {
                // Once the reward is claimed, the claimed mark's parent is passed for graying with
                // the mark itself given as the exception. Unclaimed cells skip this step.
                Transform parent = mGained.transform.parent;
                ActivityUtils.SetUIGrayExceptSpecial(parent.gameObject, mGained);
            }
            mGained.SetActive(mTask.IsGain);
        }

        protected override void OnClose()
        {
            base.OnClose();
            OnRefresh = null;
        }

    }
}
