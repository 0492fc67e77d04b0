/*
 * Lists one UnitEverydayRecharge row per mission of an ActivityEverydayRecharge. It also shows the
 * next unclaimed progress tier with its claim button and a day image, and scrolls the list by the
 * number of completed days. OnStart builds the rows, binds the claim handler, draws the progress,
 * positions the scroll and then subscribes. Progress refreshes redraw the tier, and mission
 * refreshes re-run each row's Refresh. OnClose clears both events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/EverydayRecharge/PageEverydayRecharge")]
    public class PageEverydayRecharge : BaseActivityWidget
    {
        /// <summary>
        /// Rows kept parallel to Mission.Datas by index; UpdatePurchase reuses existing rows and
        /// appends new ones.
        /// </summary>
        private List<UnitEverydayRecharge> PurchaseElements = new List<UnitEverydayRecharge>();

        [UiBind("活动时间")]
        private UIText Time;

        [UiBind("挂点")]
        private GameObject Node;

        [UiBind("规则")]
        private GameObject Rule;

        [UiBind("进度奖励")]
        private ItemPvEAutoFight ProgressItem;

        [UiBind("进度条")]
        private UIImage ProgressBar;

        [UiBind("进度条件文本")]
        private UIText ProgressTxt;

        [UiBind("进度比文本")]
        private UIText ProgressPercentage;

        [UiBind("日期")]
        private UIImage DayImg;

        [UiBind("进度领取按钮")]
        private UIBtn GainBtn;

        [UiBind("进度已领取按钮")]
        private GameObject Gained;

        [UiBind("滚动条")]
        private ScrollRect mScroll;

        private ActivityEverydayRecharge mEverydayRecharge;

        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = true;
            mEverydayRecharge = mParam as ActivityEverydayRecharge;
            // Any other parameter type leaves the page unbuilt and unsubscribed.
            if (mEverydayRecharge == null)
                return;
            ActivityUtils.UpdatePopup((PopupType)mEverydayRecharge.Data.Popup,mEverydayRecharge.GetType(),mEverydayRecharge.Data.Version);
            Time.text = ActivityUtils.GetActivityTime(
                mEverydayRecharge.Time.strDate, mEverydayRecharge.Time.strTime, (int)mEverydayRecharge.Time.uiDay);
            // The rule text key is resolved when the rule is clicked, not when the page starts.
            Rule.UIOnClick(btn => ShowActivityRule(TEXT.Get(mEverydayRecharge.Data.Rule)));

            UpdatePurchase();
            InitProgress();
            ProgressRefresh();
            InitScrollPosition();

            mEverydayRecharge.Progress.OnRefresh += ProgressRefresh;
            mEverydayRecharge.Mission.OnRefresh += RefreshRecharge;
        }

        /// <summary>
        /// Vertical normalized position 1 is the top. Example: 7 missions with 3 complete gives 1 -
        /// 3/7 ≈ 0.57, so the list moves down as days are completed and reaches 0 when all are
        /// complete.
        /// </summary>
        private void InitScrollPosition()
        {
            int completed = 0;
            for (int i = 0; i < mEverydayRecharge.Mission.Datas.Count; i++)
            {
                var data = mEverydayRecharge.Mission.Datas[i];
                if (data.Complete)
                {
                    completed++;
                }
            }
            mScroll.verticalNormalizedPosition = 1 - (float)completed / mEverydayRecharge.Mission.Datas.Count;
        }

        /// <summary>
        /// Re-initialises existing rows and creates rows under Node for extra missions. Each row
        /// gets Mission.Gained as the callback it calls to claim with its TaskID. The scroll is
        /// then set the same way as in InitScrollPosition.
        /// </summary>
        private void UpdatePurchase()
        {
            int completed = 0;
            for (int i = 0; i <mEverydayRecharge.Mission.Datas.Count; i++)
            {
                var data = mEverydayRecharge.Mission.Datas[i];
                if (i < PurchaseElements.Count)
                {
                    UnitEverydayRecharge unit = PurchaseElements[i];
                    unit.InitData(data, mEverydayRecharge.Mission.Gained);
                }
                else
                {
                    var unit = CreateListitem<UnitEverydayRecharge>(Node);
                    unit.InitData(data, mEverydayRecharge.Mission.Gained);
                    PurchaseElements.Add(unit);
                }
                if (data.Complete)
                {
                    completed++;
                }
            }
            mScroll.verticalNormalizedPosition = 1 - (float)completed / mEverydayRecharge.Mission.Datas.Count;
        }
        private void InitProgress()
        {
            // A click claims only the first tier in list order that is not yet gained, and only
            // once the current Progress reaches that tier's Progress value, which is also the key
            // passed to GainReward.
            GainBtn.OnClick = btn =>
            {
                ActivityProgressGiftCommonData data = null;
                for (int i = 0; i < mEverydayRecharge.Progress.Datas.Count; i++)
                {
                    var item = mEverydayRecharge.Progress.Datas[i];
                    if (!item.Gained)
                    {
                        data = item;
                        break;
                    }
                }
                if (data != null && mEverydayRecharge.Progress.Progress >= data.Data.Progress && !data.Gained)
                {
                    mEverydayRecharge.Progress.GainReward(data.Data.Progress);
                }
            };
        }
        /// <summary>
        /// The first ungained tier drives the display, and the claim button shows only once it is
        /// reached. If every tier is gained, the gained marker shows with the last tier. Example:
        /// Progress 5, tier 3 gained and tier 6 not yet gained shows "5/6", fill 0.83 and no
        /// button.
        /// </summary>
        private void ProgressRefresh()
        {
            ActivityProgressGiftCommonData data = null;
            GainBtn.gameObject.SetActive(false);
            Gained.SetActive(false);
            for (int i = 0; i < mEverydayRecharge.Progress.Datas.Count; i++)
            {
                var item = mEverydayRecharge.Progress.Datas[i];
                if (!item.Gained)
                {
                    data = item;
                    GainBtn.gameObject.SetActive(mEverydayRecharge.Progress.Progress >= item.Data.Progress);
                    break;
                }
            }
            if (data == null)
            {
                Gained.SetActive(true);
                data = mEverydayRecharge.Progress.Datas[mEverydayRecharge.Progress.Datas.Count - 1];
            }
            // Only the first '|' entry of the tier's reward is shown; its prop name fills the
            // condition text.
            string[] rewardStr = data.Data.Reward.Split('|');
            int[] reward = ActivityUtils.Split(rewardStr[0], '#');
            ProgressTxt.text = ActivityUtils.GetPropName(reward[0])[0];
            ProgressItem.InitData(reward[0], reward[1]);
            ProgressPercentage.text = $"{mEverydayRecharge.Progress.Progress}/{data.Data.Progress}";
            ProgressBar.fillAmount = (float)mEverydayRecharge.Progress.Progress / data.Data.Progress;

            // Picks the first incomplete mission before the last; if there is none, it picks the
            // last mission. Example: 7 missions with the first 2 complete shows mission 3's
            // TaskID. With no missions the image is left unchanged.
            for (int i = 0; i < mEverydayRecharge.Mission.Datas.Count; i++)
            {
                var missionData = mEverydayRecharge.Mission.Datas[i];
                if (!missionData.Complete && i < mEverydayRecharge.Mission.Datas.Count - 1)
                {
                    DayImg.UISet($"AD\\Update\\PageEverdayRecharge\\PageEverdayRecharge_number0{missionData.Data.TaskID}");
                    return;
                }
                else if(i == mEverydayRecharge.Mission.Datas.Count - 1)
                {
                    DayImg.UISet($"AD\\Update\\PageEverdayRecharge\\PageEverdayRecharge_number0{missionData.Data.TaskID}");
                    return;
                }
            }
        }

        /// <summary>
        /// Only re-runs each row's Refresh; rows are not re-initialised and none are added.
        /// </summary>
        private void RefreshRecharge()
        {
            PurchaseElements.ForEach(val=>val.Refresh());
        }

        protected override void OnClose()
        {
            // Events are cleared before base close so neither refresh handler reaches this page
            // afterwards.
            mEverydayRecharge.Progress.OnRefresh = null;
            mEverydayRecharge.Mission.OnRefresh = null;
            base.OnClose();
        }
    }
}
