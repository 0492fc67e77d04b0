/*
 * Runs the lottery page of the holiday activity. OnStart takes the activity object from the page
 * parameter and fills the static texts. It builds the progress and gift elements and points the
 * four parts' OnRefresh at this page's redraws. It then draws everything once and redraws the
 * dispatch countdown every second. A draw first checks the lottery item count and asks for
 * confirmation, unless a free single draw is left. OnClose stops the timer, clears the four
 * handlers and shows the holiday main page again.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoMsg;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// 盛世好礼 panel: draws paid in the lottery item, the cumulative progress tiers, the gift
    /// shop and the timed dispatch. It takes an ActivityNationalDay2020Lottery parameter.
    /// </summary>
    [UiBind("Other/Activity/NationalDay2020/PageEleven_lottery")]
    public class PageActivityNationalDay2020Lottery : BaseActivityWidget
    {
        [UiBind("Rule")] private GameObject Rule;
        [UiBind("标题")] private UIImage ImgTitle;
        [UiBind("时间")] private UIText TxtTime;
        [UiBind("当前消耗Icon")] private UIImage CurSpendIcon;
        [UiBind("当前消耗数量")] private UIText CurSpendTxt;
        [UiBind("一次抽奖")] private UIBtn BtnOneDraw;
        [UiBind("一次抽奖消耗")] private UIText TxtOneDrawSpend;
        [UiBind("十次抽奖")] private UIBtn BtnTenDraw;
        [UiBind("十次抽奖消耗")] private UIText TxtTenDrawSpend;
        [UiBind("当前进度")] private UIText TxtProgress;
        [UiBind("进度奖励挂点")] private GameObject ProgressNode;
        [UiBind("礼包挂点")] private GameObject GiftNode;
        [UiBind("开始派遣")] private UIBtn BtnStartCD;
        [UiBind("领取")] private UIBtn BtnGainCD;
        [UiBind("CD时间")] private UIText TxtCDTime;

        /// <summary>
        /// Taken from the page parameter in OnStart; every other method reads it.
        /// </summary>
        private ActivityNationalDay2020Lottery mLottery;
        /// <summary>
        /// 抽奖消耗: item id, then the cost of one draw.
        /// </summary>
        private int[] SpendItem;

        protected override void OnStart()
        {
            base.OnStart();
            mLottery = mParam as ActivityNationalDay2020Lottery;
            // With a wrong or missing parameter the page stays unwired: no elements, handlers or
            // timer are set up.
            if (mLottery == null) return;
            var main = mLottery.Lottery.MainData;
            InitRule(Rule, main.Des);
            ImgTitle.UISet(main.Banner);
            // Each time keeps only the part before its first space, with '-' replaced by '.'.
            TxtTime.text = string.Format(TEXT.Activity_Seed_Lottery_Time, main.StartTime.Split(' ')[0].Replace('-', '.'), main.EndTime.Split(' ')[0].Replace('-', '.'));
            // SpendItem is read at index 0 and 1, so the Cost text needs at least two
            // '#'-separated numbers.
            SpendItem = ActivityUtils.Split(main.Cost, '#');
            CurSpendIcon.UISetProp(SpendItem[0]);
            // The ten-draw label is ten times the single cost; a single cost of 5 shows 50.
            TxtTenDrawSpend.text = SpendItem[1] * 10;
            BtnOneDraw.OnClick = btn => DrawLottery(1);
            BtnTenDraw.OnClick = btn => DrawLottery(10);

            // Progress elements get GainReward as their action and the current progress as their
            // parameter. Gift elements get BuyGift, which the exchange element calls with the
            // goods id.
            CreateElement<ElementNationalDayRecharge, ActivityProgressGiftCommonData>(ProgressNode, mLottery.Progress.Datas, mLottery.Progress.GainReward, mLottery.Progress.Progress);
            CreateElement<ElementNationalDayExchange, ActivityGiftCommonData>(GiftNode, mLottery.Gift.Datas, mLottery.Gift.BuyGift);
            BtnStartCD.OnClick = btn => mLottery.CDReward.StartDispatch();
            BtnGainCD.OnClick = btn => mLottery.CDReward.GainReward();

            // Plain assignment replaces any handler set earlier on these parts, so only this page
            // is redrawn by them.
            mLottery.Lottery.OnRefresh = LotteryRefresh;
            mLottery.Progress.OnRefresh = ProgressRefresh;
            mLottery.Gift.OnRefresh = GiftRefresh;
            mLottery.CDReward.OnRefresh = CDRefresh;
            LotteryRefresh();
            ProgressRefresh();
            GiftRefresh();
            CDRefresh();
            // The dispatch countdown is redrawn every second while the page is open.
            Invoke(CDRefresh, 1, 1);
        }

        /// <summary>
        /// A free draw skips the cost; otherwise the full cost is checked, then confirmed.
        /// </summary>
        private void DrawLottery(int count)
        {
            // Only a single draw can be free; a ten draw always goes through the cost check.
            if (count == 1 && mLottery.Lottery.FreeCount > 0)
            {
                Draw(count);
                return;
            }
            // With a cost of 5 per draw, ten draws need 50 of the item, checked against the
            // current count.
            var needSpend = SpendItem[1] * count;
            if (needSpend > ItemManager.Instance.GetItemCount(SpendItem[0]))
            {
                // The shortfall tip names the item through its PROP_NAME_ text key.
                PageFlashTip.ShowFlashTip(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, TEXT.Get("PROP_NAME_" + SpendItem[0])));
                return;
            }
            // The draw runs only from the confirmation callback, after the item spend is shown.
            ItemManager.Instance.UseItemSpendTip(new List<Item> { new Item { uiId = (uint)SpendItem[0], uiCount = (uint)needSpend } },
                TEXT.Activity_Lottery_Lottery_Tip, () => Draw(count));
        }

        private void Draw(int count)
        {
            // The rewards that the lottery part returns are shown as a reward popup.
            mLottery.Lottery.Lottery(count, rewards => ActivityUtils.ShowRewards(rewards));
        }

        private void LotteryRefresh()
        {
            // While a free draw remains, the single-draw cost reads as free.
            TxtOneDrawSpend.text = mLottery.Lottery.FreeCount > 0 ? TEXT.UI_BUT_TIP_FREE : SpendItem[1].ToString();
            CurSpendTxt.text = ItemManager.Instance.GetItemCount(SpendItem[0]);
        }

        private void ProgressRefresh()
        {
            TxtProgress.text = mLottery.Progress.Progress;
            // Progress elements of the progress part's group are redrawn with the current
            // progress.
            RefreshAllElement(ActivityFunctionType.ProgressGift, mLottery.Progress.GroupId, mLottery.Progress.Progress);
        }

        private void GiftRefresh()
        {
            RefreshAllElement(ActivityFunctionType.Gift, mLottery.Gift.GroupId);
            // The owned item count is redrawn here as well as in LotteryRefresh.
            CurSpendTxt.text = ItemManager.Instance.GetItemCount(SpendItem[0]);
        }

        /// <summary>
        /// Start shows while no dispatch runs, collect once it can be claimed.
        /// </summary>
        private void CDRefresh()
        {
            // Only the first dispatch entry is used, so Datas needs at least one entry.
            var dispatch = mLottery.CDReward.Datas[0];
            long remain = 0;
            // Remaining time runs from start plus duration: started at 1000 with a 3600 s
            // duration, at server second 2000 it is 2600. It is held at 0 once passed and stays 0
            // while no dispatch runs or once it is complete.
            if (dispatch.StartTime > 0 && !dispatch.IsComplete)
                remain = System.Math.Max(0, dispatch.StartTime + dispatch.Data.Time - PlayerManager.Instance.CurServerSecond);
            TxtCDTime.text = Utils.SecondWaitTime((uint)remain);
            // A StartTime of 0 means no dispatch has started yet.
            BtnStartCD.gameObject.SetActive(dispatch.StartTime == 0);
            BtnGainCD.gameObject.SetActive(mLottery.CDReward.GetBonusCount() > 0);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Stops the per-second countdown redraw set up in OnStart.
            CancelAllInvoke();
            // Clears the handlers, so the parts no longer call into the closed page.
            mLottery.Lottery.OnRefresh = null;
            mLottery.Progress.OnRefresh = null;
            mLottery.Gift.OnRefresh = null;
            mLottery.CDReward.OnRefresh = null;
            ActivityUtils.ShowPanel<PageActivityNationalDay2020>();
        }
    }
}
