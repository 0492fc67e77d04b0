/*
 * Builds the UI for a seed activity: a daily sign-in cell, the turntable page, and the milestone
 * markers on that page's progress bar. The sign-in cell fills up to four reward slots and picks
 * its coloured state nodes by comparing its day with the current day. The turntable page reads all
 * its data through the ActivitySeedHome passed as its parameter, listens to five refresh events
 * and drops them on close. A draw keeps both draw buttons disabled until the result arrives, its
 * effect plays and the effect's end event shows the rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Seed/ElementSeedSign")]
    public class ElementSeedSign : BaseElementSign
    {
        [UiBind("红色节点")]
        protected GameObject RedNode;
        [UiBind("黄色节点")]
        protected GameObject YellowNode;
        [UiBind("灰色节点")]
        protected GameObject BlackNode;

        [UiBind("黄色奖励节点1")]
        protected GameObject YellowReward1;
        [UiBind("黄色奖励节点2")]
        protected GameObject YellowReward2;
        [UiBind("黄色奖励节点3")]
        protected GameObject YellowReward3;
        [UiBind("黄色奖励节点4")]
        protected GameObject YellowReward4;

        [UiBind("红色奖励节点1")]
        protected GameObject RedReward1;
        [UiBind("红色奖励节点2")]
        protected GameObject RedReward2;
        [UiBind("红色奖励节点3")]
        protected GameObject RedReward3;
        [UiBind("红色奖励节点4")]
        protected GameObject RedReward4;

        [UiBind("当日天数1")]
        protected UIText TxtCurDay1;

        [UiBind("通行证双倍节点")]
        protected GameObject DoubleNode;
        [UiBind("已过期节点")]
        protected GameObject TimeOut;

        /// <summary>
        /// Built in InitData so slots can be filled by index; each array holds the four bound
        /// reward nodes of one colour.
        /// </summary>
        GameObject[] YellowRewards;
        GameObject[] RedRewards;

        /// <summary>
        /// Taken from InitData's param with an as-cast, so a param of any other type leaves it
        /// null; the sign button's handler calls it.
        /// </summary>
        ActivitySignCommon Sign;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null)
        {
            base.InitData(data, action, param);

            Sign = param as ActivitySignCommon;

            // A sign request is sent only while the entry is unsigned, and it carries the entry's
            // LoginTime, the same day number that Refresh compares with the current day.
            BtnSign.UIOnClick(btn =>
            {
                if (!mData.Signed)
                {
                    Sign.Sign(mData.Data.LoginTime);
                }
            });

            YellowRewards = new GameObject[] { YellowReward1, YellowReward2, YellowReward3, YellowReward4 };
            RedRewards = new GameObject[] { RedReward1, RedReward2, RedReward3, RedReward4 };

            //黄色日与红色日投放的奖励一样
            for (int i = 0; i < mRewards.Count; i++)
            {
                // Slot i of each colour takes reward i and count i; the arrays have four slots, so
                // at most four rewards fit, and mCounts must be at least as long as mRewards.
                SetRewardData(YellowRewards[i], mRewards[i], mCounts[i]);
                SetRewardData(RedRewards[i], mRewards[i], mCounts[i]);
            }

            // Slots after the last reward are hidden in both colours; with three rewards only the
            // fourth slot is hidden, and with four none are.
            for (int i = mRewards.Count; i < YellowRewards.Length; i++)
            {
                YellowRewards[i].gameObject.SetActive(false);
                RedRewards[i].gameObject.SetActive(false);
            }

            // The day label shows this entry's own LoginTime, not the current day.
            TxtCurDay1.text = string.Format(TEXT.Activity_Sign_Day, mData.Data.LoginTime);
            // The double marker shows for any positive PermitFactor.
            DoubleNode.SetActive(mData.Data.PermitFactor > 0);
        }

        /// <summary>
        /// Fills one reward slot from child objects found by name: the background shows the item,
        /// the label shows the count, and the Fragment child shows only for prop-table types 6 and
        /// 8. Item tips are attached for the same id and count, and every named child must exist
        /// under the slot.
        /// </summary>
        void SetRewardData(GameObject obj, int propId, int count = 0)
        {
            var bg = obj.transform.Find("BgImg_").GetComponent<UIImage>();
            bg.UISetProp(propId);
            var text = obj.transform.Find("Img").Find("Lbl_").GetComponent<UIText>();
            text.text = count;
            var prop = TableManager.GetPropDataInfo(propId);

            obj.transform.Find("Fragment").gameObject.SetActive((prop.type == 6 || prop.type == 8));
            ActivityUtils.ShowItemTips(obj, propId, count);
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public override void Refresh(int curDay, object param = null)
        {
            base.Refresh(curDay, param);

            // Exactly one of the red and yellow nodes is active: yellow when curDay equals
            // LoginTime, red otherwise. For LoginTime 3 and curDay 5 while unsigned, red, grey and
            // expired are all on; on day 3 after signing, yellow and grey are on.
            RedNode.SetActive(!(curDay == mData.Data.LoginTime));    //包含明日
            YellowNode.SetActive(curDay == mData.Data.LoginTime);    //当日
            BlackNode.SetActive(mData.Data.LoginTime != curDay || mData.Signed);  //前置日

            // An entry is marked expired only when its day is already behind curDay and it was
            // never signed; a later day is never marked expired.
            TimeOut.SetActive(mData.Data.LoginTime < curDay && !mData.Signed);

            // Signed entries are greyed through UISetGreyExceptSpecialy with the "signed"
            // argument.
            if (mData.Signed)
            {
                gameObject.UISetGreyExceptSpecialy("signed");
            }
        }
    }

    [UiBind("Other/Activity/Seed/PageSeedTurntable")]
    public class PageSeedTurntable : BaseActivityWidget
    {
        /// <summary>
        /// 抽奖消耗
        /// </summary>
        int[] SpendItem = null;
        /// <summary>
        /// 抽奖个数
        /// </summary>
        int mDrawCount = 0;
        /// <summary>
        /// 抽奖结果
        /// </summary>
        List<ProtoMsg.Item> mRewards = new List<ProtoMsg.Item>();

        #region Ui
        [UiBind("规则")]
        protected GameObject Rule;
        /// <summary>
        /// 进度条
        /// </summary>
        [UiBind("进度奖励组")]
        protected UnitSeedTurntableProgressItem[] mProgressInfos;
        [UiBind("进度奖容器")]
        protected GameObject mProgressContainer;
        [UiBind("当前进度")]
        protected UIText mProgressTxt;
        [UiBind("当前进度条")]
        protected UIImage mProgressImg;
        /// <summary>
        /// 当前消耗
        /// </summary>
        [UiBind("当前消耗Icon")]
        protected UIImage mCurDrawSpendIcon;
        [UiBind("当前消耗数量")]
        protected UIText mCurDrawSpendTxt;

        [UiBind("一次抽奖")]
        protected UIBtn mOneDrawBtn;
        [UiBind("一次抽奖消耗")]
        protected UIText mOneDrawSpendTxt;
        [UiBind("一次抽奖Icon")]
        protected UIImage mOneDrawIcon;
        [UiBind("一次抽奖特效")]
        protected GameObject mOneDrawEff;
        [UiBind("一次抽奖特效事件")]
        protected UIAnimEvent mOneDrawEffEvt;

        [UiBind("十次抽奖")]
        protected UIBtn mTenDrawBtn;
        [UiBind("十次抽奖消耗")]
        protected UIText mTenDrawSpendTxt;
        [UiBind("十次抽奖Icon")]
        protected UIImage mTenDrawIcon;
        [UiBind("十次抽奖特效")]
        protected GameObject mTenDrawEff;
        [UiBind("十次抽奖特效事件")]
        protected UIAnimEvent mTenDrawEffEvt;

        [UiBind("等待特效")]
        protected GameObject mIdleEff;

        [UiBind("通行证")]
        protected UIBtn mPassBtn;

        [UiBind("Banner图")]
        protected UIImage mBannerImg;

        [UiBind("时间")]
        protected UIText mTime;

        [UiBind("通行证提示")]
        protected GameObject mPassTipNode;
        /// <summary>
        /// Created by UpdatePassTips under mPassTipNode the first time a tip is needed, then
        /// reused.
        /// </summary>
        UnitBonusTips mPassTip;

        #region 派遣
        [UiBind("开始派遣")]
        protected UIBtn mStartCDBtn;

        [UiBind("加速派遣1")]
        protected UIBtn mQuick1CDBtn;

        [UiBind("加速派遣10")]
        protected UIBtn mQuick10CDBtn;

        [UiBind("领取")]
        protected UIBtn mGainedBtn;

        [UiBind("CD奖励")]
        protected ItemPvEAutoFight mCDReward;

        [UiBind("CD时间")]
        protected UIText mCDTimeTxt;
        #endregion

        #endregion

        /// <summary>
        /// Set from mParam in OnStart; every data property below casts it to ActivitySeedHome, so
        /// the page's param must be of that type.
        /// </summary>
        BaseActivity mActivity;
        protected override void OnStart()
        {
            // The order matters: mActivity is set first because every later step reads data
            // through it, and SetSpendItem must run before any draw or lottery refresh, because
            // those index SpendItem.
            base.OnStart();
            mActivity = (ActivitySeedHome)mParam;
            UpdateProgress();
            Rule.UIOnClick(btn => ShowActivityRule(TEXT.Get(Lottery.MainData.Des)));

            CreateProgressElement();

            AddRefresh();

            SetSpendItem();

            mOneDrawBtn.OnClick = btn => DrawLottery(1);
            mTenDrawBtn.OnClick = btn => DrawLottery(10);
            // Both effects end in EndDrawEffect, which turns the draw buttons disabled in
            // DrawLottery back on and shows the stored rewards.
            mOneDrawEffEvt.IntAct = EndDrawEffect;
            mTenDrawEffEvt.IntAct = EndDrawEffect;

            InitDrawSpend();

            mPassBtn.OnClick = GoPass;

            mBannerImg.UISet(Lottery.MainData.Banner);

            UpdatePassTips();
        }

        protected virtual void GoPass(UIBtn btn)
        {
            // Hides this page and opens the pass page with the same activity object.
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageSeedPass>(mActivity);
        }

        /// <summary>
        /// OnClose removes each handler added here one by one, so an override that adds a handler
        /// needs a matching removal there; the dispatch handler is added in InitDrawSpend instead.
        /// </summary>
        protected virtual void AddRefresh()
        {
            LotteryProgress.OnRefresh += RefreshProgress;
            Lottery.OnRefresh += RefreshLottery;
            PassProgress1.OnRefresh += UpdatePassTips;
            PassProgress2.OnRefresh += UpdatePassTips;
        }
        public void SetSpendItem()
        {
            // Cost is split on '#': element 0 is the spend item id and element 1 the price of one
            // draw; the ten-draw price is that amount times ten.
            SpendItem = ActivityUtils.Split(Lottery.MainData.Cost, '#');
            mCurDrawSpendIcon.UISetProp(SpendItem[0]);
            // Shows the free text while any free draw remains, otherwise the single-draw price;
            // RefreshLottery repeats this on each lottery refresh.
            mOneDrawSpendTxt.text = Lottery.FreeCount > 0 ? TEXT.UI_BUT_TIP_FREE : SpendItem[1].ToString();
            mOneDrawIcon.UISetProp(SpendItem[0]);

            mTenDrawSpendTxt.text = SpendItem[1] * 10;
            mTenDrawIcon.UISetProp(SpendItem[0]);


            // Start and end times are each cut at their first space and their dashes turned into
            // dots, so only the date part is shown.
            mTime.text = string.Format(TEXT.Activity_Seed_Lottery_Time, Lottery.MainData.StartTime.Split(' ')[0].Replace('-', '.'), Lottery.MainData.EndTime.Split(' ')[0].Replace('-', '.'));

            UpdateSpendItem();
        }

        void RefreshLottery()
        {
            mOneDrawSpendTxt.text = Lottery.FreeCount > 0 ? TEXT.UI_BUT_TIP_FREE : SpendItem[1].ToString();
        }
        /// <summary>
        /// 刷新进度显示
        /// </summary>
        void RefreshProgress()
        {
            UpdateProgress();
            CreateProgressElement();
        }
        protected virtual string RuleStr { get { return TEXT.Get(Lottery.MainData.Des); } }
        protected virtual ActivityLotteryCommon Lottery { get { return (mActivity as ActivitySeedHome).Lottery; } }
        protected virtual ActivityProgressGiftCommon LotteryProgress { get { return (mActivity as ActivitySeedHome).LotteryProgress; } }
        protected virtual ActivityPurchaseCommon PassPurchase { get { return (mActivity as ActivitySeedHome).Purchase; } }
        protected virtual ActivityCDRewardCommon LotteryCDReward { get { return (mActivity as ActivitySeedHome).LotteryCDReward; } }

        protected virtual ActivityProgressGiftCommon PassProgress1 { get { return (mActivity as ActivitySeedHome).PassProgress1; } }
        protected virtual ActivityProgressGiftCommon PassProgress2 { get { return (mActivity as ActivitySeedHome).PassProgress2; } }
        /// <summary>
        /// 是否显示通行证提示
        /// </summary>
        void UpdatePassTips()
        {
            // Nothing is created or updated while the first pass purchase entry has a GainedCount
            // of zero; after that the tip shows the summed bonus count of both pass progress
            // tracks.
            if (PassPurchase.Datas[0].GainedCount == 0)
                return;

            if (mPassTip == null)
                mPassTip = CreateListitem<UnitBonusTips>(mPassTipNode);

            mPassTip.SetCount(PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount());
        }
        protected override void OnClose()
        {
            base.OnClose();
            // Removes every handler added in AddRefresh and InitDrawSpend, so the activity
            // components no longer call into this page once it is closed.
            LotteryProgress.OnRefresh -= RefreshProgress;
            Lottery.OnRefresh -= RefreshLottery;
            LotteryCDReward.OnRefresh -= UpdateCDItem;

            PassProgress1.OnRefresh -= UpdatePassTips;
            PassProgress2.OnRefresh -= UpdatePassTips;
            // Closing the turntable re-shows the home page through GoBack, which subclasses may
            // override.
            GoBack();
        }
        protected virtual void GoBack()
        {
            ActivityUtils.ShowPanel<PageSeedHome>();
        }

        /// <summary>
        /// 更改抽奖消耗
        /// </summary>
        public void UpdateSpendItem()
        {
            // Shows how many of the spend item the player holds, not the draw price.
            mCurDrawSpendTxt.text = ItemManager.Instance.GetItemCount(SpendItem[0]);
        }
        /// <summary>
        /// 更新进度生成领奖按钮
        /// </summary>
        protected virtual void CreateProgressElement()
        {
            // Loops over whichever is longer, the milestone data or the existing markers: data
            // without a marker gets a cloned marker, and markers without data are hidden.
            var count = Mathf.Max(LotteryProgress.Datas.Count, mProgressInfos.Length);

            var infos = new List<UnitSeedTurntableProgressItem>();
            infos.AddRange(mProgressInfos);

            var curLen = mProgressImg.gameObject.UIRectTransform().sizeDelta.x;

            // Markers are spaced evenly along the bar's width by milestone count, not by milestone
            // value; with a bar 600 wide and three milestones the interval is 200, so the markers
            // land at x 177, 377 and 577.
            var interval = curLen / LotteryProgress.Datas.Count;

            var pro = 0;
            for (int i = 0; i < count; i++)
            {
                if (i >= infos.Count)
                {
                    // New markers are cloned from the first bound marker, so at least one marker
                    // must be bound.
                    var newObj = CloneListitem<UnitSeedTurntableProgressItem>(infos[0], mProgressContainer);

                    newObj.InitData(LotteryProgress.Datas[i], LotteryProgress.GainReward, LotteryProgress.Progress);
                    newObj.transform.anchoredPosition = new Vector2((++pro) * interval - 23, newObj.transform.anchoredPosition.y);

                    infos.Add(newObj);
                }
                else
                {
                    if (i < LotteryProgress.Datas.Count)
                    {
                        infos[i].InitData(LotteryProgress.Datas[i], LotteryProgress.GainReward, LotteryProgress.Progress);
                        infos[i].SetShow(true);
                        // pro counts only shown markers, so the positions run on without gaps from
                        // the first milestone.
                        infos[i].transform.anchoredPosition = new Vector2((++pro) * interval - 23, infos[i].transform.anchoredPosition.y);
                    }
                    else
                        infos[i].SetShow(false);
                }
            }

            // The grown list replaces the bound array, so later refreshes reuse the cloned markers
            // instead of cloning again.
            mProgressInfos = infos.ToArray();
        }
        /// <summary>
        /// 刷新进度条
        /// </summary>
        protected virtual void UpdateProgress()
        {
            mProgressTxt.text = LotteryProgress.Progress;
            // Zero progress gives an empty bar, and progress at or past the last milestone gives a
            // full one; this matches the loop below only when milestones are ascending and the
            // list is not empty.
            if (LotteryProgress.Progress == 0)
                mProgressImg.fillAmount = 0;
            else if (LotteryProgress.Progress >= LotteryProgress.Datas[LotteryProgress.Datas.Count - 1].Data.Progress)
                mProgressImg.fillAmount = 1;
            else
            {
                var interval = 1f / LotteryProgress.Datas.Count;   //每份进度条所占百分比

                // With milestones 10, 30 and 60 and progress 20, each share is 1/3; the first
                // milestone above 20 is 30 at index 1, so the fill is 1/3 × (20 − 10) / (30 − 10)
                // + 1/3 = 0.5.
                for (int i = 0; i < LotteryProgress.Datas.Count; i++)
                {
                    if (LotteryProgress.Progress < (uint)LotteryProgress.Datas[i].Data.Progress)
                    {
                        var startNum = i == 0 ? 0 : LotteryProgress.Datas[i - 1].Data.Progress;
                        //计算当前进度条百分比
                        mProgressImg.fillAmount = interval * ((int)LotteryProgress.Progress - startNum) / (LotteryProgress.Datas[i].Data.Progress - startNum) + interval * i;
                        // The loop stops at the first milestone above the current progress.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 抽奖
        /// </summary>
        protected virtual void DrawLottery(int count)     //用消耗消息
        {
            mDrawCount = count;
            // A single draw with a free draw left costs nothing, so it needs no items.
            var needSpend = Lottery.FreeCount > 0 && count == 1 ? 0 : SpendItem[1] * count;
            // The held count is checked even for a free draw, where needSpend is 0, so that check
            // always passes.
            int curSpend = (int)ItemManager.Instance.GetItemCount(SpendItem[0]);

            if (needSpend > curSpend)
            {
                // The flash tip names the spend item through the PROP_NAME_ text key built from
                // its id.
                PageFlashTip.ShowFlashTip(string.Format(TEXT.MALL_WARES_BUY_PRICE_NOT_ENOUGH, TEXT.Get("PROP_NAME_" + SpendItem[0])));
                return;
            }

            //免费
            if (Lottery.FreeCount > 0)
            {
                // With a free draw left, the request is sent at once for the requested count, with
                // no spend confirmation.
                mOneDrawBtn.IsValid = false;
                mTenDrawBtn.IsValid = false;
                Lottery.Lottery(count, LotteryReward);
            }
            else
            {
                // A paid draw first shows a spend confirmation for the full amount; the buttons
                // are disabled and the request sent only in its confirm callback.
                ItemManager.Instance.UseItemSpendTip(
                new System.Collections.Generic.List<ProtoMsg.Item>()
                {
                    new ProtoMsg.Item() {uiId = (uint)SpendItem[0], uiCount = (uint)needSpend}
                }, TEXT.Activity_Lottery_Lottery_Tip,
                () =>
                {
                    mOneDrawBtn.IsValid = false;
                    mTenDrawBtn.IsValid = false;
                    Lottery.Lottery(count, LotteryReward);
                });
            }
        }
        /// <summary>
        /// Result callback of Lottery.Lottery: it keeps the items for EndDrawEffect and swaps the
        /// idle effect for the one-draw or ten-draw effect chosen by mDrawCount, which DrawLottery
        /// set before the request.
        /// </summary>
        private void LotteryReward(List<ProtoMsg.Item> reward)
        {
            mRewards = reward;
            mIdleEff.SetActive(false);
            //播放特效
            if (mDrawCount == 1)
                mOneDrawEff.SetActive(true);
            else
                mTenDrawEff.SetActive(true);
        }
        /// <summary>
        /// 特效结束回调
        /// </summary>
        private void EndDrawEffect(int index)
        {
            // The index from the animation event is ignored; whichever draw effect is active is
            // turned off and the idle effect restored.
            mOneDrawBtn.IsValid = true;
            mTenDrawBtn.IsValid = true;

            mIdleEff.SetActive(true);
            if (mOneDrawEff.activeSelf)
                mOneDrawEff.SetActive(false);

            if (mTenDrawEff.activeSelf)
                mTenDrawEff.SetActive(false);

            ActivityUtils.ShowRewards(mRewards);
        }
        /// <summary>
        /// 派遣
        /// </summary>
        private void InitDrawSpend()
        {
            //CD奖励
            var reward = LotteryCDReward.Datas[0].Data.Reward.Split('#');
            // The first dispatch entry's Reward string is split on '#' into two integers passed to
            // the reward display.
            mCDReward.InitData(int.Parse(reward[0]), int.Parse(reward[1]));

            mStartCDBtn.OnClick = btn => LotteryCDReward.StartDispatch();
            mQuick1CDBtn.OnClick = btn => QuickCD(1);
            mQuick10CDBtn.OnClick = btn => QuickCD(10);
            mGainedBtn.OnClick = btn => LotteryCDReward.GainReward();

            UpdateCDItem();
            // Added here rather than in AddRefresh; OnClose removes it along with the others.
            LotteryCDReward.OnRefresh += UpdateCDItem;
        }

        void QuickCD(uint time)
        {
            // The cost in Ingot is one unit per started CD period of the remaining time, plus,
            // when time is above 1, a full dispatch's periods for each extra dispatch; with 250
            // seconds left, CD 60 and Data.Time 3600, the cost is ceil(250/60) = 5 for one and 5 +
            // 60 × 9 = 545 for ten.
            int count = Mathf.CeilToInt((float)mCDTime / LotteryCDReward.MainData.CD);
            if (time > 1)
                count += Mathf.CeilToInt((float)LotteryCDReward.Datas[0].Data.Time / LotteryCDReward.MainData.CD) * ((int)(time - 1));
            ItemManager.Instance.UseItemSpendTip(
                new List<ProtoMsg.Item>
                {
                    new ProtoMsg.Item() {uiId = (uint)AwardType.Ingot, uiCount = (uint)count}
                }, TEXT.Activity_TicketAccelerate, () =>
                {
                    // Recomputed on confirm because mCDTime keeps counting down while the
                    // confirmation is open, so the charge matches the time left at that moment.
                    count = Mathf.CeilToInt((float)mCDTime / LotteryCDReward.MainData.CD);
                    if(time > 1)
                        count += Mathf.CeilToInt((float)LotteryCDReward.Datas[0].Data.Time / LotteryCDReward.MainData.CD) * ((int)(time - 1));

                    // CompleteDispatch runs either directly when the spend check passes or from
                    // the check's own callback.
                    if(ItemManager.Instance.CheckSpend(new ProtoMsg.Item() { uiId = (uint)AwardType.Ingot, uiCount = (uint)count}, 
                        ()=> LotteryCDReward.CompleteDispatch(time)))
                        LotteryCDReward.CompleteDispatch(time);
                });
        }

        private void UpdateCDItem()
        {
            // The remaining time comes from the server start time: a dispatch that has not started
            // gives 0; a completed or elapsed one gives 0 and counts as finished; otherwise it is
            // end minus now.
            bool finished = false;
            if (LotteryCDReward.Datas[0].StartTime > 0)
            {
                if (LotteryCDReward.Datas[0].IsComplete)
                {
                    finished = true;
                    mCDTime = 0;
                }
                else
                {
                    var endTime = LotteryCDReward.Datas[0].StartTime + LotteryCDReward.Datas[0].Data.Time;
                    var curTime = PlayerManager.Instance.CurServerSecond;

                    if (endTime > curTime)
                    {
                        mCDTime = endTime - curTime;
                        // The cap keeps the countdown within one dispatch length when the server
                        // clock reads earlier than the start time.
                        if (mCDTime > LotteryCDReward.Datas[0].Data.Time)
                            mCDTime = LotteryCDReward.Datas[0].Data.Time;
                    }
                    else
                    {
                        finished = true;
                        mCDTime = 0;
                    }
                }
            }
            else
                mCDTime = 0;

            mCDTimeTxt.text = Utils.SecondWaitTime((uint)mCDTime);

            // The StartCDTime tick is scheduled only if it is not already pending, and it is
            // cancelled once no time is left.
            if (mCDTime > 0 && !HasInvoke(StartCDTime))
                Invoke(StartCDTime, 1, 1);
            else if (mCDTime == 0)
            {
                if (HasInvoke(StartCDTime))
                    CancelInvoke(StartCDTime);
            }

            // Finished shows only the collect button, running shows only the two speed-ups, and
            // idle shows only the start button.
            if (finished)
            {
                mStartCDBtn.gameObject.SetActive(false);
                mQuick1CDBtn.gameObject.SetActive(false);
                mQuick10CDBtn.gameObject.SetActive(false);
                mGainedBtn.gameObject.SetActive(true);
            }
            else
            {
                mStartCDBtn.gameObject.SetActive(mCDTime == 0);
                mQuick1CDBtn.gameObject.SetActive(mCDTime > 0);
                mQuick10CDBtn.gameObject.SetActive(mCDTime > 0);
                mGainedBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Remaining dispatch seconds, set by UpdateCDItem from server data and decreased by
        /// StartCDTime between refreshes.
        /// </summary>
        long mCDTime = 0;
        private void StartCDTime()
        {
            // On reaching zero, the tick switches to the collect button and cancels itself without
            // waiting for a server refresh.
            if ((--mCDTime) == 0)
            {
                mQuick1CDBtn.gameObject.SetActive(false);
                mQuick10CDBtn.gameObject.SetActive(false);

                mGainedBtn.gameObject.SetActive(true);
                CancelInvoke(StartCDTime);
            }
            mCDTimeTxt.text = Utils.SecondWaitTime((uint)mCDTime);
        }
    }

    /// <summary>
    /// One milestone marker on the turntable progress bar; CreateProgressElement binds it to a
    /// milestone, the claim callback and the current progress.
    /// </summary>
    public class UnitSeedTurntableProgressItem : BaseElement
    {
        #region ui
        [UiBind("可领已领")]
        GameObject mGainMark;
        [UiBind("进度")]
        UIText mProgressTxt;
        [UiBind("已领取")]
        GameObject mGained;
        [UiBind("没奖励")]
        GameObject mNoReward;
        [UiBind("可领取")]
        GameObject mCanGain;
        #endregion

        ActivityProgressGiftCommonData mActivity;

        /// <summary>
        /// Claim callback, called with the milestone's progress threshold and two null actions.
        /// </summary>
        Action<int, Action, Action> mGainAct;
        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);
            mActivity = (ActivityProgressGiftCommonData)data;
            mGainAct = action;
            mProgressTxt.text = mActivity.Data.Progress;
            // param carries the current progress and must be a boxed uint, since Refresh unboxes
            // it with a uint cast.
            Refresh(param);
            gameObject.UIOnClick(ItemHandle);
        }
        private uint mProgress = 0;
        public override void Refresh(object param = null)
        {
            base.Refresh(param);
            mProgress = (uint)param;
            // A claimed milestone shows the claimed mark, a reached but unclaimed one shows the
            // claimable mark, and one not yet reached shows the no-reward mark; for threshold 30,
            // progress 30 and not claimed, mGainMark and mCanGain are on.
            mGainMark.SetActive(mActivity.Gained || mProgress >= mActivity.Data.Progress);
            mGained.SetActive(mActivity.Gained);
            mNoReward.SetActive(mProgress < mActivity.Data.Progress);
            mCanGain.SetActive(!mActivity.Gained && mProgress >= mActivity.Data.Progress);
        }
        void ItemHandle(UIBtn btn)
        {
            // This test matches mCanGain in Refresh, so a click claims exactly when the claimable
            // mark is shown.
            if (!mActivity.Gained && mProgress >= mActivity.Data.Progress)
            {
                mGainAct?.Invoke(mActivity.Data.Progress, null, null);
            }
            else
            {
                // Otherwise the reward is previewed: a reward popup in waiting state built from
                // the whole Reward string, or, when SpecialShow is set, a tip for the first
                // '#'-separated field parsed as an integer.
                if (!mActivity.Data.SpecialShow)
                {
                    var pop = GameUi.Instance.CreatePanel<PageActiveQuestReward_02>();
                    pop.Items = Utils.GetReward(mActivity.Data.Reward);
                    pop.Status = ProtoMsg.AwardState.RewardStateWait;
                    pop.Title = TEXT.Cumulative_Recharge_Tittle_18;
                }
                else
                    PageExpressTip.ShowExpressTip(int.Parse(mActivity.Data.Reward.Split('#')[0]));
            }
        }
    }


}
