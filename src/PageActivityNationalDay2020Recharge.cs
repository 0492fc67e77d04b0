/*
 * Recharge event page built from three shared data parts: daily missions paged by start date, a
 * progress bar toward one target, and one pack that can be bought once that target is reached.
 * OnStart builds the missions, paging buttons, pack and progress text, then sets refresh callbacks
 * on the data parts and calls each Refresh. OnClose clears those callbacks and returns to the
 * event's main panel. Purchase and Progress are read at index 0 throughout, so each needs at least
 * one entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    //第11届大乱斗   充值有礼界面
    [UiBind("Other/Activity/NationalDay2020/PageEleven_recharge")]
    public class PageActivityNationalDay2020Recharge : BaseActivityWidget
    {
        [UiBind("挂点")]        private GameObject Node;
        [UiBind("进度奖励挂点")]        private GameObject RewardNode;
        [UiBind("进度条")]        private UIImage ProgressBar;
        [UiBind("进度条比例文本")]    private UIText ProgressTxt;
        [UiBind("进度描述")]    private UIText ProgressDes;
        [UiBind("标题")]        private UIImage ImgTitle;
        [UiBind("Rule")]        private GameObject Rule;
        [UiBind("左按钮")]        private UIBtn BtnLeft;
        [UiBind("右按钮")]        private UIBtn BtnRight;
        [UiBind("哪一天文本")]        private UIText TxtDay;
        [UiBind("购买按钮")]        private UIBtn BtnBuy;
        [UiBind("购买价格")]        private UIText Price;
        [UiBind("货币")]        private UIImage Currency;
        [UiBind("奖励已购买")]        private GameObject Gained;


        ActivityNationalDay2020Recharge mActivity;

        List<UnitNationsAccumulationElement> MissionElements = new List<UnitNationsAccumulationElement>();
        /// <summary>
        /// mCurIndex is the first mission index of the group on show, or -1 while no mission is in
        /// time. mStartIndex holds the first index of each start date, plus a last entry equal to
        /// the mission count.
        /// </summary>
        int mCurIndex = -1;
        List<int> mStartIndex = new List<int>();
        protected override void OnStart()
        {
            base.OnStart();
            mActivity = mParam as ActivityNationalDay2020Recharge;
            // Without an ActivityNationalDay2020Recharge as param, the page stays empty and no
            // callbacks are set.
            if (mActivity == null)
                return;
            InitRule(Rule, mActivity.Mission.MainData.Des);
            UIExtension.UISet(ImgTitle, mActivity.Mission.MainData.Banner);

            InitMission();
            InitBtn();
            InitPurchase();
            InitProgress();
            mActivity.Mission.OnRefresh = RefreshMission;
            mActivity.Progress.OnRefresh = RefreshProgress;
            mActivity.Purchase.OnRefresh = RefreshPurchase;
            mActivity.Mission.Refresh();
            mActivity.Progress.Refresh();
            mActivity.Purchase.Refresh();
        }

        /// <summary>
        /// The price shows while the pack is unsold, while Buy needs progress at or above the
        /// target as well. From the target on, an unsold pack therefore shows both the price and
        /// an active button.
        /// </summary>
        private void RefreshPurchase()
        {
            var purchase = mActivity.Purchase.Datas[0];
            var data = mActivity.Progress.Datas[0];
            BtnBuy.IsValid = mActivity.Progress.Progress >= data.Data.Progress && !purchase.SoldOut;
            Price.gameObject.SetActive(!purchase.SoldOut);
            // The bought marker needs both the target reached and the pack sold out.
            Gained.SetActive(mActivity.Progress.Progress >= data.Data.Progress && purchase.SoldOut);
        }

        private void InitPurchase()
        {
            var purchase = mActivity.Purchase.Datas[0];
            var data = TableManager.GetRechargeData(purchase.Data.RechargeID);
            Price.text = Utils.GetCurrency(data.Price);
            UIExtension.UISetCurrency(Currency);
            purchase.Rewards.ForEach(r =>
            {
                var reward = CreateListitem<ItemPvEAutoFight>(RewardNode);
                reward.InitData((int)r.uiId, (int)r.uiCount);
            });
            BtnBuy.OnClick = (btn) =>
            {
                if (Hf_ActivityManager.Instance.NationalDay2020 == null)
                {
                    PageFlashTip.ShowFlashTip(TEXT.Activity_Summer_ActivityFinished, false);
                    return;
                }
                // The sold-out check runs again at click time, on top of the button's validity.
                if (!purchase.SoldOut)
                {
                    mActivity.Purchase.Buy(purchase.Data.RechargeID);
                }
            };
        }

        private void InitProgress()
        {
            var cur = mActivity.Progress.Datas[0];
            ProgressDes.text = string.Format(TEXT.Get(cur.Data.Description), cur.Data.Progress);
        }

        private void InitBtn()
        {
            BtnLeft.OnClick = (btn) =>
            {
                // Paging back rebuilds missions from the previous boundary up to the old start:
                // with mStartIndex [0,2,4,5] and mCurIndex 2, it shows indices 0 and 1.
                if (mCurIndex == mStartIndex[0])
                    return;
                var cur = mStartIndex.FindIndex(val => val == mCurIndex);
                // The last entry is the count sentinel and is never a current start. Positions
                // outside 1 to Count-2 are ignored, including -1 when mCurIndex is not found.
                if (cur > 0 && cur < mStartIndex.Count - 1)
                {
                    var preIndex = mCurIndex;
                    mCurIndex = mStartIndex[cur - 1];
                    RecreateMission(mCurIndex, preIndex);
                    UpdateBtn();
                }
            };
            BtnRight.OnClick = (btn) =>
            {
                if (mStartIndex.Count < 2)
                    return;
                // Paging forward stops at the last real group. With [0,2,4,5], mCurIndex 0 moves
                // to 2 and shows 2 and 3, then to 4 and shows only 4, then stops.
                if (mCurIndex == mStartIndex[mStartIndex.Count - 2])
                    return;
                var cur = mStartIndex.FindIndex(val => val == mCurIndex);
                if (cur >= 0 && cur < mStartIndex.Count - 2)
                {
                    mCurIndex = mStartIndex[cur + 1];
                    RecreateMission(mCurIndex, mStartIndex[cur + 2]);
                    UpdateBtn();
                }
            };
        }

        void RecreateMission(int startIndex, int endIndex)
        {
            MissionElements.ForEach(val => val.Close());
            MissionElements.Clear();
            for (int i = startIndex; i < endIndex; i++)
            {
                var val = mActivity.Mission.Datas[i];
                // All entries of one group share a start time, so the day label ends on that
                // group's day.
                TxtDay.text = "Day " + mActivity.Mission.GetDiffDay(val.Data.StartTime);
                var element = CreateListitem<UnitNationsAccumulationElement>(Node);
                element.InitData(val, mActivity.Mission.Gained);
                MissionElements.Add(element);
            }
            MissionElements.ForEach(val => val.Refresh());
        }

        void UpdateBtn()
        {
            // Left is active past the first boundary and right before the last real group. With a
            // single entry, as with no missions, both buttons are inactive.
            BtnLeft.IsValid = (mCurIndex > mStartIndex[0]) && !(mStartIndex.Count < 2);
            BtnRight.IsValid = !(mStartIndex.Count < 2) && (mCurIndex < mStartIndex[mStartIndex.Count - 2]);
        }

        private void RefreshProgress()
        {
            var cur = mActivity.Progress.Datas[0];
            ProgressTxt.text = $"{mActivity.Progress.Progress}/{cur.Data.Progress}";
            // The fill is the share of the target reached: 150 of 300 gives 0.5.
            ProgressBar.fillAmount = mActivity.Progress.Progress / (float)cur.Data.Progress;
            var purchase = mActivity.Purchase.Datas[0];
            // Buy validity uses the same rule as RefreshPurchase, so it agrees whichever refresh
            // runs last.
            BtnBuy.IsValid = mActivity.Progress.Progress >= cur.Data.Progress && !purchase.SoldOut;
        }

        void InitMission()
        {
            MissionElements.ForEach(val => val.Close());
            MissionElements.Clear();
            string date = "";
            for (int i = 0; i < mActivity.Mission.Datas.Count; i++)
            {
                var val = mActivity.Mission.Datas[i];
                // On the first build every in-time mission gets an element, whatever its date. The
                // first in-time index becomes mCurIndex and sets the day label.
                if (val.InTime)
                {
                    if (mCurIndex <= -1)
                    {
                        mCurIndex = i;
                        TxtDay.text = "Day " + mActivity.Mission.GetDiffDay(val.Data.StartTime);
                    }
                    var element = CreateListitem<UnitNationsAccumulationElement>(Node);
                    element.InitData(val, mActivity.Mission.Gained);
                    MissionElements.Add(element);
                }
                // A boundary is recorded whenever StartTime differs from the previous entry. Dates
                // A,A,B,B,C give [0,2,4] before the sentinel 5 is added, and a date that comes
                // back after another opens a new boundary.
                if (!date.Equals(val.Data.StartTime))
                {
                    date = val.Data.StartTime;
                    //加了一个时间就需要多一个元素构成分界点
                    mStartIndex.Add(i);
                }
            }
            mStartIndex.Add(mActivity.Mission.Datas.Count);
            MissionElements.ForEach(val => val.Refresh());
            UpdateBtn();
        }
        public void RefreshMission()
        {
            MissionElements.ForEach(val => val.Refresh());
        }

        protected override void OnClose()
        {
            // Clearing the callbacks stops the shared data parts from calling into this closed
            // page.
            mActivity.Mission.OnRefresh = null;
            mActivity.Progress.OnRefresh = null;
            mActivity.Purchase.OnRefresh = null;

            ActivityUtils.ShowPanel<PageActivityNationalDay2020>();
        }
    }
}
