/*
 * Main hub page of the national-day activity. OnStart takes the activity from mParam and shows the
 * overall dates and each sub-activity's dates. It also wires five entry buttons, each opening a
 * sub page with the matching sub-activity as its parameter. A scheduled SetTimeTxt keeps the date
 * labels in step with whichever sub-activity window is open, and Refresh, hooked as the activity's
 * callback, sets one red dot per entry. OnClose cancels the schedule, unhooks the callback and
 * asks the home page to refresh its activity entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace HotFix_Project.Activity
{
    [UiBindType("Other/Activity/NationalDay2020/PageEleven")]
    public class PageActivityNationalDay2020 : BaseActivityWidget
    {
        [UiBind("时间文本")] private UIText Times;

        [UiBind("签到按钮")] private GameObject BtnSign;
        [UiBind("作战行动按钮")] private GameObject BtnBattle;
        [UiBind("特惠礼包按钮")] private GameObject BtnSale;
        [UiBind("连续充值按钮")] private GameObject BtnRecharge;
        [UiBind("刹帝利抽奖按钮")] private GameObject BtnLottery;

        [UiBind("每日登陆时间文本")] private UIText TxtLogin;
        [UiBind("作战行动时间文本")] private UIText TxtBattle;
        [UiBind("特惠礼包时间文本")] private UIText TxtSale;
        [UiBind("连续充值时间文本")] private UIText TxtRecharge;
        [UiBind("刹帝利抽奖时间文本")] private UIText TxtLottery;

        [UiBind("签到 小红点")] private GameObject SignBonus;
        [UiBind("作战行动 小红点")] private GameObject BattleBonus;
        [UiBind("特惠礼包 小红点")] private GameObject SaleBonus;
        [UiBind("连续充值 小红点")] private GameObject RechargeBonus;
        [UiBind("刹帝利抽奖 小红点")] private GameObject LotteryBonus;

        [UiBind("充值福利活动名")] private UIText TxtRechargeName;

        /// <summary>
        /// Stays null when mParam is not this activity type, and OnStart then returns before wiring
        /// anything.
        /// </summary>
        private ActivityNationalDay2020 mActivity;
        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = true;
            mActivity = mParam as ActivityNationalDay2020;
            if (mActivity == null) return;

            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup, mActivity.GetType(), mActivity.Data.Version);
            Times.text = ActivityUtils.GetActivityTime(mActivity.Time);

            // Without a configured start time, the whole sign-in date row is hidden by
            // deactivating the label's parent.
            if (!string.IsNullOrEmpty(mActivity.Sign.MainData.StartTime))
            {
                TxtLogin.text = GetSubActivityTime(mActivity.Sign.MainData.StartTime, mActivity.Sign.MainData.EndTime);
            }
            else
            {
                TxtLogin.transform.parent.gameObject.SetActive(false);
            }

            if (!string.IsNullOrEmpty(mActivity.Lottery.Lottery.MainData.StartTime))
            {
                TxtLottery.text = GetSubActivityTime(mActivity.Lottery.Lottery.MainData.StartTime, mActivity.Lottery.Lottery.MainData.EndTime);
            }
            else
            {
                TxtLottery.transform.parent.gameObject.SetActive(false);
            }

            UIExtension.UIOnClick(BtnSign, (btn) =>
            {
                ILRuntimeUtils.CreatePanel<PageActivityNationalDay2020Sign>(mActivity.Sign,true);
            });

            UIExtension.UIOnClick(BtnBattle, (btn) =>
            {
                ILRuntimeUtils.CreatePanel<PageActivityNationalDay2020Battle>(mActivity.Battle, true);
            });

            // Sale opens Purchase first, then Purchase2; only when neither is running does it
            // check the exchanges, and if both exchanges are in time both pages open. If nothing
            // is in time, the click does nothing.
            UIExtension.UIOnClick(BtnSale, (btn) =>
            {
                if (mActivity.Purchase.InTime())
                {
                    ILRuntimeUtils.CreatePanel<PageActivityNationalDay2020Purchase>(mActivity.Purchase, true);
                }
                else if (mActivity.Purchase2.InTime())
                {
                    ILRuntimeUtils.CreatePanel<PageActivityNationalDay2020Purchase>(mActivity.Purchase2, true);
                }
                else
                {
                    if (mActivity.Exchange.InTime())
                    {
                        ILRuntimeUtils.CreatePanel<PageActivityNationalDay2020Exchange>(mActivity.Exchange, true);
                    }
                    if (mActivity.Exchange2.InTime())
                    {
                        ILRuntimeUtils.CreatePanel<PageActivityNationalDay2020Exchange>(mActivity.Exchange2, true);
                    }
                }
            });

            // Cost takes priority over Recharge, and Recharge opens only when it has a current
            // mission; otherwise the click does nothing.
            UIExtension.UIOnClick(BtnRecharge, (btn) =>
            {
                if (mActivity.Cost.InTime())
                {
                    ILRuntimeUtils.CreatePanel<PageActivityNationalDay2020Cost>(mActivity.Cost, true);
                }
                else if (mActivity.Recharge.InTime())
                {
                    if (mActivity.Recharge.Mission.CurMission == null) return;
                    ILRuntimeUtils.CreatePanel<PageActivityNationalDay2020Recharge>(mActivity.Recharge, true);
                }
            });

            UIExtension.UIOnClick(BtnLottery, (btn) =>
            {
                ILRuntimeUtils.CreatePanel<PageActivityNationalDay2020Lottery>(mActivity.Lottery, true);
            });

            // SetTimeTxt runs through Invoke, and CancelAllInvoke in OnClose stops it.
            Invoke(SetTimeTxt, 0, 5);
            // The page's Refresh becomes the activity's callback before the activity is refreshed.
            mActivity.OnRefresh = Refresh;
            mActivity.Refresh();
        }

        /// <summary>
        /// Checks run in order and later matches overwrite earlier text, so when windows overlap
        /// the last in-time entry wins; for example, if Purchase2 and Exchange are both in time,
        /// TxtSale shows Exchange's dates. A label whose windows are all closed keeps its previous
        /// text.
        /// </summary>
        private void SetTimeTxt()
        {
            if (mActivity.Battle.ActivityTask.InTime())
            {
                //活动任务
                TxtBattle.text = GetSubActivityTime(mActivity.Battle.ActivityTask.MainData.StartTime, mActivity.Battle.ActivityTask.MainData.EndTime);
            }
            if (mActivity.Battle.ActivityTask2.InTime())
            {
                //活动任务
                TxtBattle.text = GetSubActivityTime(mActivity.Battle.ActivityTask2.MainData.StartTime, mActivity.Battle.ActivityTask2.MainData.EndTime);
            }

            if (mActivity.Purchase.InTime())
            {
                TxtSale.text = GetSubActivityTime(mActivity.Purchase.MainData.StartTime, mActivity.Purchase.MainData.EndTime);
            }
            if (mActivity.Purchase2.InTime())
            {
                TxtSale.text = GetSubActivityTime(mActivity.Purchase2.MainData.StartTime, mActivity.Purchase2.MainData.EndTime);
            }
            if (mActivity.Exchange.InTime())
            {
                TxtSale.text = GetSubActivityTime(mActivity.Exchange.MainData.StartTime, mActivity.Exchange.MainData.EndTime);
            }
            if (mActivity.Exchange2.InTime())
            {
                TxtSale.text = GetSubActivityTime(mActivity.Exchange2.MainData.StartTime, mActivity.Exchange2.MainData.EndTime);
            }

            if (mActivity.Cost.InTime())
            {
                TxtRecharge.text = GetSubActivityTime(mActivity.Cost.MainData.StartTime, mActivity.Cost.MainData.EndTime);
                TxtRechargeName.text = TEXT.ActivityNewYearBanner_05;
            }
            // The recharge label checks Recharge.Mission's window, while Refresh and the click
            // handler check Recharge itself.
            if (mActivity.Recharge.Mission.InTime())
            {
                TxtRecharge.text = GetSubActivityTime(mActivity.Recharge.Mission.MainData.StartTime, mActivity.Recharge.Mission.MainData.EndTime);
                TxtRechargeName.text = TEXT.ActivityNewYearBanner_04;
            }
        }

        /// <summary>
        /// The sale dot lights up if any of the four sale and exchange lists has a bonus. The
        /// recharge dot follows whichever of Cost and Recharge is in time, Recharge winning when
        /// both are, and it is left unchanged when neither is.
        /// </summary>
        protected override void Refresh()
        {
            base.Refresh();

            SignBonus.SetActive(mActivity.Sign.GetBonusCount() > 0);
            BattleBonus.SetActive(mActivity.Battle.GetBonusCount() > 0);
            SaleBonus.SetActive(mActivity.Purchase.GetBonusCount() + mActivity.Purchase2.GetBonusCount() + mActivity.Exchange.GetBonusCount() + mActivity.Exchange2.GetBonusCount() > 0);

            if (mActivity.Cost.InTime())
            {
                RechargeBonus.SetActive(mActivity.Cost.GetBonusCount() > 0);
            }
            if (mActivity.Recharge.InTime())
            {
                RechargeBonus.SetActive(mActivity.Recharge.GetBonusCount() > 0);
            }
            
            LotteryBonus.SetActive(mActivity.Lottery.GetBonusCount() > 0);
        }

        /// <summary>
        /// Formats a range as month.day-month.day from the parsed times, with no zero padding and
        /// no year.
        /// </summary>
        private string GetSubActivityTime(string startTime, string endTime)
        {
            var timeStart = ActivityUtils.ParseTime(startTime);
            var timeEnd = ActivityUtils.ParseTime(endTime);
            return $"{timeStart.Month}.{timeStart.Day}-{timeEnd.Month}.{timeEnd.Day}";
        }

        /// <summary>
        /// Refreshing on every re-enable updates the red dots after the page has been hidden and
        /// shown again.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            mActivity.Refresh();
        }

        protected override void OnClose()
        {
            base.OnClose();
            CancelAllInvoke();
            mActivity.OnRefresh = null;
            // The home page entry is refreshed only if that panel currently exists.
            var home = GameUi.Instance.GetPanel<PageHome>();
            if (home != null)
            {
                home.RefreshActivityEntry();
            }
        }
    }
}
