/*
 * Renders one accumulation mission row: its description, progress bar and text, reward item icons,
 * and a claim button whose state follows the mission's completion and gain flags. InitData stores
 * the mission and claim callback, refreshes the row, then rebuilds the reward icons; Refresh can
 * run again later to update progress and button state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity {
    [UiBind("Other/Activity/Accumulation/UnitAccumulationItem")]
    public class UnitAccumulationItem : BaseElement {
        [UiBind("道具容器")]
        protected GameObject ItemContainer;
        [UiBind("已领取")]
        protected GameObject Gained;
        [UiBind("领取")]
        protected UIBtn GainBtn;
        [UiBind("进度条")]
        protected UIImage ProgressBar;
        [UiBind("进度条件文本")]
        protected UIText ProgressTxt;
        [UiBind("当前进度文本")]
        protected UIText CurProgressTxt;
        [UiBind("任务描述")]
        protected UIText MissionDesTxt;

        private ActivityMissionCommonData mMission = null;
        private Action<int, Action, Action> GainAct = null;

        private List<ItemPvEAutoFight> mItems = new List<ItemPvEAutoFight>();

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null) {
            base.InitData(data, action, param);
            mMission = (ActivityMissionCommonData)data;
            GainAct = action;
            MissionDesTxt.text = string.Format(TEXT.Get(mMission.Data.Content), mMission.Data.Count);
            // Refresh reads mMission, so it must run after the cast above.
            Refresh();
            var items = mMission.Data.Reward.Split('|');
            // Rewards are separated by '|' and each splits on '#' into two parts. Pooled items are
            // reused: with 3 items and 2 rewards, items 0 and 1 are refilled and item 2 is hidden;
            // with 1 item and 2 rewards, one item is created.
            for (int i = Mathf.Max(mItems.Count, items.Length), j = 0; j < i; ++j) {
                if (j < items.Length) {
                    var item = ActivityUtils.Split(items[j], '#');
                    if (j < mItems.Count) {
                        if (!mItems[j].IsShow)
                            mItems[j].SetShow(true);
                        mItems[j].InitData(item[0], item[1]);
                    } else {
                        var c = CreateListitem<ItemPvEAutoFight>(ItemContainer);
                        c.InitData(item[0], item[1]);
                        mItems.Add(c);
                    }
                } else
                    mItems[j].SetShow(false);
            }
        }

        public override void Refresh(object param = null) {
            base.Refresh(param);

            // With no server mission message, progress counts as 0.
            var currentCount = mMission.MsgMission == null ? 0 : mMission.MsgMission.uiCount;
            ProgressTxt.text = string.Format("{0}/{1}", currentCount, mMission.Data.Count);
            ProgressBar.fillAmount = (float)currentCount / mMission.Data.Count;
            CurProgressTxt.text = currentCount;

            // Incomplete missions show a disabled button, gained ones show only the gained marker,
            // and completed ungained ones get an enabled button that passes the task ID and two
            // null actions to the claim callback.
            if (!mMission.Complete) {
                GainBtn.gameObject.SetActive(true);
                GainBtn.IsValid = false;
                Gained.SetActive(false);
            } else {
                if (mMission.Gained) {
                    GainBtn.gameObject.SetActive(false);
                    Gained.SetActive(true);
                } else {
                    GainBtn.gameObject.SetActive(true);
                    GainBtn.IsValid = true;
                    GainBtn.OnClick = (btn) => GainAct(mMission.Data.TaskID, null, null);
                    Gained.SetActive(false);
                }
            }
        }
    }
}
