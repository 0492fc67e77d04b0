/*
 * Runs one themed activity's data and screens. ActivitySeedHome holds the sub-modules (sign-in,
 * three mission sets, pass purchase and two pass progress tracks, lottery, challenge copy, gifts
 * and gift purchases) and gives each a group index in InitData. It fills them all from one
 * deserialized load message in OnLoad and sends each server push to the module whose GroupId
 * matches. Each page class gets that activity as its parameter, reads the module it needs through
 * overridden properties, and hooks OnRefresh events to keep red-dot bonus tips current. Moving
 * between screens hides the current panel before creating the next, and the back paths reshow a
 * hidden panel, usually PageSeedHome.
 */
using System;
using UnityEngine;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// Reuses PageAccumulation's mission list but points its Mission, Progress and Purchase at the
    /// seed activity's Gift modules, and adds a pass button whose tip only appears once the pass is
    /// bought.
    /// </summary>
    [UiBind("Other/Activity/Seed/PageSeedContinuity")]
    public class PageSeedContinuity : PageAccumulation
    {
        [UiBind("通行证")]
        protected UIBtn mPassBtn;
        [UiBind("通行证提示")]
        protected GameObject mPassTipNode;
        /// <summary>
        /// Created lazily by UpdatePassTips, so it stays null while the pass purchase has not been
        /// gained.
        /// </summary>
        private UnitBonusTips mPassTip;

        protected override void OnStart()
        {
            base.OnStart();
            // PageSeedHome sets this flag to true, so only the home page counts as the main page.
            mIsMainPage = false;
            mPassBtn.OnClick = GoPass;
            // Runs once before the handlers are attached so the tip is right on open; both
            // progress tracks are watched because the tip shows their sum.
            UpdatePassTips();
            PassProgress1.OnRefresh += UpdatePassTips;
            PassProgress2.OnRefresh += UpdatePassTips;
        }

        /// <summary>
        /// Left empty, so this page adds no popup step of its own; PageSeedHome calls
        /// ActivityUtils.UpdatePopup when it starts.
        /// </summary>
        protected override void UpdatePopup()
        {
        }

        /// <summary>
        /// The rule text comes from the progress module's main data and goes through TEXT.Get,
        /// while the start and end times below come from the mission module.
        /// </summary>
        protected override string RuleStr => TEXT.Get(Progress.MainData.Des);

        protected override long StartTime => Utils.GetDateServerSecond(Mission.MainData.StartTime);

        protected override long EndTime => Utils.GetDateServerSecond(Mission.MainData.EndTime);

        /// <summary>
        /// This is a different purchase module from the Purchase override below: the pass check
        /// uses the activity's Purchase (index 1), and the base page's purchase list uses
        /// GiftPurchase (index 2). Each of these properties casts with as, so a
        /// non-ActivitySeedHome activity would give null and throw on first use.
        /// </summary>
        protected virtual ActivityPurchaseCommon PassPurchase => (mActivity as ActivitySeedHome).Purchase;
        protected override ActivityMissionCommon Mission => (mActivity as ActivitySeedHome).GiftMission;
        protected override ActivityProgressGiftCommon Progress => (mActivity as ActivitySeedHome).GiftProgress;
        protected override ActivityPurchaseCommon Purchase => (mActivity as ActivitySeedHome).GiftPurchase;

        private void UpdatePassTips()
        {
            // A GainedCount of 0 on the first pass purchase entry means the pass is not owned, so
            // no tip is created or updated. Datas must hold at least one entry.
            if (PassPurchase.Datas[0].GainedCount == 0)
                return;

            if (mPassTip == null)
                mPassTip = CreateListitem<UnitBonusTips>(mPassTipNode);
            // The tip shows the combined count, for example 2 pending on the first track plus 1 on
            // the second gives 3.
            mPassTip.SetCount(PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount());
        }

        protected virtual ActivityProgressGiftCommon PassProgress1 => (mActivity as ActivitySeedHome).PassProgress1;
        protected virtual ActivityProgressGiftCommon PassProgress2 => (mActivity as ActivitySeedHome).PassProgress2;

        /// <summary>
        /// The page is hidden rather than closed, so PageSeedPass.GoBack can find it and show it
        /// again.
        /// </summary>
        protected virtual void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageSeedPass>(mActivity);
        }

        protected override UnitAccumulationItem GetMissionItem()
        {
            // Mission rows are spawned under Node with this page's own element prefab, not the
            // base one.
            return CreateListitem<UnitSeedContinuityElement>(Node);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Uses -= so that handlers attached by other open pages on the same progress modules
            // stay in place.
            PassProgress1.OnRefresh -= UpdatePassTips;
            PassProgress2.OnRefresh -= UpdatePassTips;
            // Closing always brings the home page back if it is hidden.
            ActivityUtils.ShowPanel<PageSeedHome>();
        }
    }

    /// <summary>
    /// Adds no behaviour; it exists so UnitAccumulationItem can be bound to this activity's prefab
    /// path.
    /// </summary>
    [UiBind("Other/Activity/Seed/UnitSeedContinuityElement")]
    public class UnitSeedContinuityElement : UnitAccumulationItem
    {
    }

    /// <summary>
    /// Reuses the Christmas 2020 copy page for this activity's challenge, with two pass tracks and
    /// its own confirm dialog and back target.
    /// </summary>
    [UiBind("Other/Activity/Seed/PageSeedCopy")]
    public class PageSeedCopy : PageChristmas2020Copy
    {
        [UiBind("副本图标")]
        private UIImage mCopyIcon;

        protected override void OnStart()
        {
            base.OnStart();
            // The icon comes from the first challenge entry, so Challenge.Datas must not be empty
            // when the page starts.
            mCopyIcon.UISet(Challenge.Datas[0].Data.GundamShow);
        }

        protected override ActivityChallengeCommon Challenge => (mActivity as ActivitySeedHome).Challenge;
        protected override ActivityGiftCommon Gift => (mActivity as ActivitySeedHome).Gift;

        protected override ActivityPurchaseCommon Purchase => (mActivity as ActivitySeedHome).Purchase;
        protected override ActivityProgressGiftCommon PassProgress1 => (mActivity as ActivitySeedHome).PassProgress1;
        protected override ActivityProgressGiftCommon PassProgress2 => (mActivity as ActivitySeedHome).PassProgress2;
        /// <summary>
        /// Only two pass tracks exist here, so the third is reported as null.
        /// </summary>
        protected override ActivityProgressGiftCommon PassProgress3 => null;

        protected override void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageSeedPass>(mActivity);
        }

        protected override Type GetAutoFightType()
        {
            // The confirm dialog's own GetAutoFightType then returns DialogSeedCopy, so auto-fight
            // runs copy page, then confirm dialog, then copy dialog.
            return typeof(DialogSeedCopyChallengeConfirm);
        }

        protected override void GoBack()
        {
            // ShowPanel returns false when no home panel is hidden, for example when the copy page
            // was opened some other way, and a fresh home page is created instead.
            if (!ActivityUtils.ShowPanel<PageSeedHome>())
                GameUi.Instance.CreatePanel<PageSeedHome>(mActivity);
        }
    }

    /// <summary>
    /// Confirm step before auto-fighting the copy, bound to the seed activity's Challenge and Gift
    /// modules.
    /// </summary>
    [UiBind("Other/Activity/Seed/DialogSeedCopyChallengeConfirm")]
    public class DialogSeedCopyChallengeConfirm : DialogCommonPVECopyChallengeConfirm
    {
        protected override Type GetAutoFightType()
        {
            return typeof(DialogSeedCopy);
        }

        protected override ActivityChallengeCommon Challenge => (mActivity as ActivitySeedHome).Challenge;
        protected override ActivityGiftCommon Gift => (mActivity as ActivitySeedHome).Gift;
    }

    [UiBind("Other/Activity/Seed/DialogSeedCopy")]
    public class DialogSeedCopy : DialogCommonPVECopy
    {
        protected override ActivityChallengeCommon Challenge => (mActivity as ActivitySeedHome).Challenge;
        protected override ActivityGiftCommon Gift => (mActivity as ActivitySeedHome).Gift;
        /// <summary>
        /// Each auto-fight row reuses the Christmas 2020 element type under Content.
        /// </summary>
        protected override ElementActivityPvEAutoFight ActivityItem => CreateListitem<ElementChristmas2020CopyAutoFight>(Content);
    }

    /// <summary>
    /// Shows the gift-package purchase list (GiftPackagePurchase, index 3) in fixed prefab slots,
    /// plus the pass button and tip. PageSeedHome opens it only when GiftMission is not in group 6,
    /// the only case in which that purchase module exists.
    /// </summary>
    [UiBind("Other/Activity/Seed/PageSeedGiftPackage")]
    public class PageSeedGiftPackage : BaseActivityWidget
    {
        [UiBind("规则按钮")]
        private GameObject mRuleBtn;
        [UiBind("礼包列表 节点")]
        private UnitSeedGiftPackageItem[] mGifts;

        [UiBind("通行证 按钮")]
        private UIBtn mPassBtn;
        [UiBind("通行证提示")]
        private GameObject mPassTipNode;
        private UnitBonusTips mPassTip;

        protected override void OnStart()
        {
            base.OnStart();
            // A direct cast, so a wrong parameter throws InvalidCastException here. It must run
            // before UpdatePassTips and the properties below, which all read mActivity.
            mActivity = (ActivitySeedHome)mParam;
            UpdatePassTips();
            InitRule(mRuleBtn, GiftPurchase.MainData.Des);
            // The loop runs to the larger count, but only slots that exist are touched. With 3
            // slots and 2 entries, slots 0 and 1 get data and slot 2 is hidden; with 2 slots and 3
            // entries, the third entry is not shown.
            for (int i = Mathf.Max(GiftPurchase.Datas.Count, mGifts.Length), j = 0; j < i; j++)
            {
                if (j < mGifts.Length)
                {
                    if (j < GiftPurchase.Datas.Count)
                    {
                        mGifts[j].InitData(GiftPurchase.Datas[j]);
                        mGifts[j].BuyAct = GiftPurchase.Buy;
                    }
                    else
                        mGifts[j].SetShow(false);
                }
            }
            // Assigned with =, replacing any other handler on this event. Hidden slots are
            // refreshed too, but their Refresh returns at once because InitData never set their
            // gift.
            GiftPurchase.OnRefresh = () =>
            {
                for (int j = 0; j < mGifts.Length; j++)
                {
                    mGifts[j].Refresh();
                }
            };
            mPassBtn.OnClick = GoPass;
            PassProgress1.OnRefresh += UpdatePassTips;
            PassProgress2.OnRefresh += UpdatePassTips;
        }

        protected void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageSeedPass>(mActivity);
        }

        /// <summary>
        /// Typed reference set in OnStart; every property below reads through it.
        /// </summary>
        private ActivitySeedHome mActivity = null;
        private ActivityPurchaseCommon GiftPurchase => mActivity.GiftPackagePurchase;

        /// <summary>
        /// The pass check uses the activity's Purchase (index 1), not the gift-package purchase
        /// shown in the list.
        /// </summary>
        private ActivityPurchaseCommon PassPurchase => mActivity.Purchase;
        private ActivityProgressGiftCommon PassProgress1 => mActivity.PassProgress1;
        private ActivityProgressGiftCommon PassProgress2 => mActivity.PassProgress2;

        private void UpdatePassTips()
        {
            if (PassPurchase.Datas[0].GainedCount == 0)
                return;

            if (mPassTip == null)
                mPassTip = CreateListitem<UnitBonusTips>(mPassTipNode);
            mPassTip.SetCount(PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount());
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Cleared with = null to match the = used in OnStart, while the progress handlers are
            // removed one by one.
            GiftPurchase.OnRefresh = null;
            PassProgress1.OnRefresh -= UpdatePassTips;
            PassProgress2.OnRefresh -= UpdatePassTips;
            ActivityUtils.ShowPanel<PageSeedHome>();
        }
    }

    /// <summary>
    /// One gift-package slot. It lists the reward items, shows the purchase limit and price, and
    /// passes clicks to BuyAct.
    /// </summary>
    public class UnitSeedGiftPackageItem : BaseElement
    {
        [UiBind("限购 节点")]
        private GameObject mLimitNode;
        [UiBind("限购提示 文本")]
        private UIText mLimitTxt;
        [UiBind("道具容器 节点")]
        private GameObject mItemContainer;
        [UiBind("道具价格类型 图标")]
        private UIImage mPriceImg;
        [UiBind("道具价格数量 文本")]
        private UIText mPriceTxt;
        [UiBind("兑换 按钮")]
        private UIBtn mExchangeBtn;
        /// <summary>
        /// Set by PageSeedGiftPackage to GiftPurchase.Buy and called with the entry's RechargeID
        /// and a null callback.
        /// </summary>
        public Action<int, Action> BuyAct = null;
        /// <summary>
        /// Stays null until InitData runs, and Refresh relies on that to skip unused slots.
        /// </summary>
        private ActivityPurchaseCommonData gift;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);

            // data must be an ActivityPurchaseCommonData, or this cast throws.
            gift = (ActivityPurchaseCommonData)data;

            //道具列表
            string[] reward = gift.Data.Reward.Split('|');
            ItemPvEAutoFight item = null;            
            // The recharge table's AmountWithoutGift is merged into the item list as a type 2
            // quantity, either added to an existing type 2 entry or shown as an extra item.
            var rechargeData = TableManager.GetRechargeData(gift.Data.RechargeID);
            int direct = rechargeData.AmountWithoutGift;            
            for (int i = 0; i < reward.Length; i++)
            {
                // The first pass only creates the template item; entry 0 is filled after the loop,
                // so each clone is copied from the template before it has data and is then given
                // its own.
                if (item == null)
                    item = CreateListitem<ItemPvEAutoFight>(mItemContainer);
                else
                {
                    var values = ActivityUtils.Split(reward[i], '#');
                    // Only the first type 2 entry absorbs the direct amount, because direct is
                    // zeroed after use; any later type 2 entries keep their own count. When entry
                    // 0 is type 2, it is left the direct amount after the loop.
                    if (values[0] == 2 && ActivityUtils.Split(reward[0], '#')[0] != 2)
                    {
                        values[1] += direct;
                        direct = 0;
                    }
                    // Example: Reward "1#100|2#50" with direct 30 gives a clone (2, 80), then the
                    // template gets (1, 100), and direct ends at 0.
                    CloneListitem(item, mItemContainer).InitData(values[0], values[1]);
                }
            }
            // Entry 0 is handled after the loop; if it is type 2, the loop has left it the direct
            // amount.
            if (item != null && reward.Length != 0)
            {
                var values = ActivityUtils.Split(reward[0], '#');
                if (values[0] == 2)
                {
                    values[1] += direct;
                    direct = 0;
                }
                item.InitData(values[0], values[1]);
            }
            // Reached only when no entry has type 2. For example, "1#100|3#5" with direct 30 adds
            // a third item (2, 30); a direct of 0 adds nothing.
            if (direct > 0)
                CloneListitem(item, mItemContainer).InitData(2, direct);

            // A limit of 0 hides the limit line. Otherwise Reset selects the per-day text rather
            // than the total text, and both show GainedCount against Limit.
            if (gift.Data.Limit == 0)
            {
                mLimitNode.SetActive(false);
            }
            else
            {
                mLimitNode.SetActive(true);
                if (!gift.Data.Reset)
                    mLimitTxt.text = string.Format(TEXT.Activty_GameTeam_LimitBuy, gift.GainedCount, gift.Data.Limit);
                else
                    mLimitTxt.text = string.Format(TEXT.Activty_Purchase_LimitDayBuy, gift.GainedCount, gift.Data.Limit);
            }

            // NewPrice is stored as a string and parsed here, so a non-numeric value throws
            // FormatException.
            mPriceTxt.text = Utils.GetCurrency(int.Parse(gift.Data.NewPrice));
            mPriceImg.UISetCurrency();
            mPriceImg.SetNativeSize();

            // A limit of 0 means unlimited: SoldOut never holds, so the button stays enabled.
            if (gift.SoldOut)
                mExchangeBtn.IsValid = false;
            else
                mExchangeBtn.OnClick = ExchangeHandle;
        }

        private void ExchangeHandle(UIBtn btn)
        {
            // Checked again at click time, because the count may have changed since InitData set
            // up the button.
            if (!gift.SoldOut)
                BuyAct(gift.Data.RechargeID, null);
        }

        /// <summary>
        /// Called through GiftPurchase.OnRefresh after a purchase push. It only rewrites the limit
        /// text and can disable the button, but never re-enables it or changes whether the limit
        /// node is shown.
        /// </summary>
        public void Refresh()
        {
            if (gift == null)
                return;
            if (gift.Data.Limit > 0)
            {
                if (!gift.Data.Reset)
                    mLimitTxt.text = string.Format(TEXT.Activty_GameTeam_LimitBuy, gift.GainedCount, gift.Data.Limit);
                else
                    mLimitTxt.text = string.Format(TEXT.Activty_Purchase_LimitDayBuy, gift.GainedCount, gift.Data.Limit);
            }
            if (gift.SoldOut)
                mExchangeBtn.IsValid = false;
        }
    }

    /// <summary>
    /// Owns every module of the activity. InitData gives each module its group index, OnLoad fills
    /// them from the full message, and the Update overrides route incremental pushes by group id.
    /// </summary>
    public class ActivitySeedHome : BaseActivity
    {
        public ActivityMissionCommon EveryDayMission = new ActivityMissionCommon();
        public ActivityMissionCommon AccumulationMission = new ActivityMissionCommon();
        public ActivityMissionCommon GiftMission = new ActivityMissionCommon();
        public ActivitySignCommon Sign = new ActivitySignCommon();
        public ActivityPurchaseCommon Purchase = new ActivityPurchaseCommon();
        public ActivityProgressGiftCommon PassProgress1 = new ActivityProgressGiftCommon();
        public ActivityProgressGiftCommon PassProgress2 = new ActivityProgressGiftCommon();

        public ActivityLotteryCommon Lottery = new ActivityLotteryCommon();
        public ActivityProgressGiftCommon LotteryProgress = new ActivityProgressGiftCommon();
        public ActivityCDRewardCommon LotteryCDReward = new ActivityCDRewardCommon();
        public ActivityGiftCommon LotteryGift = new ActivityGiftCommon();

        public ActivityChallengeCommon Challenge = new ActivityChallengeCommon();
        public ActivityGiftCommon Gift = new ActivityGiftCommon();

        public ActivityProgressGiftCommon GiftProgress = new ActivityProgressGiftCommon();
        public ActivityPurchaseCommon GiftPurchase = new ActivityPurchaseCommon();
        /// <summary>
        /// Stays null when GiftMission resolves to group 6. The page code treats that group as the
        /// cumulative-spend variant, which has no gift-package purchase.
        /// </summary>
        public ActivityPurchaseCommon GiftPackagePurchase = null;

        public override void InitData()
        {
            base.InitData();

            EntryIcon = Data.EntryIcon;
            // The third argument is an index within each module type, so modules of different
            // types can share index 0. Among modules of the same type, the indexes used here
            // differ: purchases 1, 2 and 3; progress 1, 2, 4 and 5.
            Sign.Init(ModuleId, ActivityId, 0);
            Purchase.Init(ModuleId, ActivityId, 1);
            PassProgress1.Init(ModuleId, ActivityId, 4);
            PassProgress2.Init(ModuleId, ActivityId, 5);
            Lottery.Init(ModuleId, ActivityId, 0);
            LotteryProgress.Init(ModuleId, ActivityId, 1);
            LotteryCDReward.Init(ModuleId, ActivityId, 0);
            LotteryGift.Init(ModuleId, ActivityId, 1);
            GiftProgress.Init(ModuleId, ActivityId, 2);
            GiftPurchase.Init(ModuleId, ActivityId, 2);

            Challenge.Init(ModuleId, ActivityId, 0);
            Gift.Init(ModuleId, ActivityId, 0);

            // Must run before the GroupId check below, since that check reads GiftMission after
            // its Init with groups 5 and 6.
            RefreshInit();
            if (GiftMission.GroupId != 6)
            {
                GiftPackagePurchase = new ActivityPurchaseCommon();
                GiftPackagePurchase.Init(ModuleId, ActivityId, 3);
            }
        }

        public void RefreshInit()
        {
            // The mission modules are given lists of group ids rather than one index: 1 and 3, 2
            // and 4, and 5 and 6.
            EveryDayMission.Init(ModuleId, ActivityId, new System.Collections.Generic.List<int> { 1, 3 });
            AccumulationMission.Init(ModuleId, ActivityId, new System.Collections.Generic.List<int> { 2, 4 });
            GiftMission.Init(ModuleId, ActivityId, new System.Collections.Generic.List<int> { 5, 6 });
            Challenge.InitChallengeData();
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);

            // Messages for other activity ids are left to the base class only.
            if (activityId == ActivityId)
            {
                // The same vecMission list is passed to all three mission modules, vecProgress to
                // four progress modules, vecPurchase to up to three purchase modules, and
                // vecMarket to both gift modules.
                var data = GameNet.Deserialize<ProtoMsg.MsgGameActivity_SEEDTheme>(oData);

                Sign.OnLoadData(data.vecSign);
                EveryDayMission.OnLoadData(data.vecMission);
                AccumulationMission.OnLoadData(data.vecMission);
                GiftMission.OnLoadData(data.vecMission);
                Purchase.OnLoadData(data.vecPurchase);
                PassProgress1.OnLoadData(data.vecProgress);
                PassProgress2.OnLoadData(data.vecProgress);
                Lottery.OnLoadData(data.vecLottery);
                LotteryProgress.OnLoadData(data.vecProgress);
                LotteryCDReward.OnLoadData(data.vecDispatch);
                LotteryGift.OnLoadData(data.vecMarket);
                if (GiftProgress != null)
                    GiftProgress.OnLoadData(data.vecProgress);
                if (GiftPurchase != null)
                    GiftPurchase.OnLoadData(data.vecPurchase);

                Challenge.OnLoadData(data.vecCopy);
                Gift.OnLoadData(data.vecMarket);

                // Filled only when InitData created it, that is when GiftMission is not in group
                // 6.
                if (GiftPackagePurchase != null)
                    GiftPackagePurchase.OnLoadData(data.vecPurchase);     
            }
        }

        protected override void UpdateMission(byte[] data, int groupId = 0)
        {
            base.UpdateMission(data, groupId);
            // Any group id that matches neither the daily nor the accumulation module goes to
            // GiftMission.
            if (groupId == EveryDayMission.GroupId)
                EveryDayMission.SetDataFromServerPush(data, groupId);
            else if (groupId == AccumulationMission.GroupId)
                AccumulationMission.SetDataFromServerPush(data, groupId);
            else
                GiftMission.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateSign(byte[] data, int groupId = 0)
        {
            base.UpdateSign(data, groupId);
            Sign.SetDataFromServerPush(data);
        }

        protected override void UpdatePruchase(byte[] data, int groupId = 0)
        {
            base.UpdatePruchase(data, groupId);
            // Checked in order: pass purchase, then gift package (if it exists), then gift
            // purchase. A group id matching none of them is ignored here.
            if (groupId == Purchase.GroupId)
                Purchase.SetDataFromServerPush(data, groupId);
            else if (GiftPackagePurchase != null && groupId == GiftPackagePurchase.GroupId)
                GiftPackagePurchase.SetDataFromServerPush(data, groupId);
            else if (GiftPurchase != null && groupId == GiftPurchase.GroupId)
                GiftPurchase.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateProgress(byte[] data, int groupId = 0)
        {
            base.UpdateProgress(data, groupId);
            // A push whose group id matches none of the four progress modules is dropped.
            if (groupId == PassProgress1.GroupId)
                PassProgress1.SetDataFromServerPush(data, groupId);
            else if (groupId == PassProgress2.GroupId)
                PassProgress2.SetDataFromServerPush(data, groupId);
            else if (GiftProgress != null && groupId == GiftProgress.GroupId)
                GiftProgress.SetDataFromServerPush(data, groupId);
            else if (groupId == LotteryProgress.GroupId)
                LotteryProgress.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateChallenge(byte[] data, int groupId = 0)
        {
            base.UpdateChallenge(data, groupId);
            Challenge.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateGifts(byte[] data, int groupId = 0)
        {
            base.UpdateGifts(data, groupId);

            // The same push goes to both gift modules, whatever its group id.
            Gift.SetDataFromServerPush(data, groupId);
            LotteryGift.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateLottery(byte[] data, int groupId = 0)
        {
            base.UpdateLottery(data, groupId);
            Lottery.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateDispatch(byte[] data, int groupId = 0)
        {
            base.UpdateDispatch(data, groupId);
            LotteryCDReward.SetDataFromServerPush(data, groupId);
        }

        /// <summary>
        /// Activity-wide red-dot count. Lottery, lottery progress, dispatch reward and challenge
        /// are not included, and the pass tracks count only once the pass is bought. Example: sign
        /// 1, daily 2, accumulation 0, gift mission 1, pass not bought, gift progress 1 gives 5.
        /// </summary>
        public override int GetBonusCount()
        {
            var count = Sign.GetBonusCount() +
                EveryDayMission.GetShowDatasBonusCount() +
                AccumulationMission.GetBonusCount() +
                GiftMission.GetBonusCount() +
                (Purchase.Datas[0].GainedCount == 0 ? 0 : PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount()) +
                (GiftProgress == null ? 0 : GiftProgress.GetBonusCount());

            return count;
        }
    }

    /// <summary>
    /// Entry hub of the activity. It sets the time and copy banner, opens each sub-page while
    /// hiding itself, and keeps the tips for sign-in, battle, pass and, in one variant,
    /// accumulation up to date.
    /// </summary>
    [UiBind("Other/Activity/Seed/PageSeedHome")]
    public class PageSeedHome : BaseActivityWidget
    {
        [UiBind("时间")]
        private UIText mTime;
        [UiBind("签到")]
        private UIBtn mSignBtn;
        [UiBind("作战")]
        private UIBtn mBattleBtn;
        [UiBind("连续充值")]
        private UIBtn mContinuityBtn;
        [UiBind("累计消费")]
        private UIBtn mAccumulationBtn;
        [UiBind("转盘")]
        private UIBtn mTurntableBtn;
        [UiBind("副本")]
        private UIBtn mCopyBtn;
        [UiBind("副本Icon")]
        private UIImage mCopyIcon;
        [UiBind("通行证")]
        private UIBtn mPassBtn;

        [UiBind("签到提示")]
        private GameObject mSignTipNode;
        [UiBind("作战提示")]
        private GameObject mBattleTipNode;
        [UiBind("连续充值提示")]
        private GameObject mContinuityTipNode;
        [UiBind("累计消费提示")]
        private GameObject mAccumulationTipNode;
        [UiBind("转盘提示")]
        private GameObject mTurntableTipNode;
        [UiBind("通行证提示")]
        private GameObject mPassTipNode;

        [UiBind("充值活动名字")]
        private UIText mContinuityActivityName;


        private UnitBonusTips mSignTip;
        private UnitBonusTips mBattleTip;
        private UnitBonusTips mContinuityTip;
        private UnitBonusTips mAccumulationTip;
        private UnitBonusTips mTurntableTip;
        private UnitBonusTips mPassTip;

        /// <summary>
        /// Set in OnStart by a direct cast of mParam; every handler below reads it.
        /// </summary>
        private ActivitySeedHome mActivity;

        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = true;
            mActivity = (ActivitySeedHome)mParam;
            // The popup state is updated with this activity's popup type, class type and data
            // version each time the home page starts.
            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup, mActivity.GetType(), mActivity.Data.Version);
            mTime.text = ActivityUtils.GetActivityTime(mActivity.Time.strDate, mActivity.Time.strTime, (int)mActivity.Time.uiDay);

            // Uses the first challenge entry's banner, so Challenge.Datas must not be empty.
            mCopyIcon.UISet(mActivity.Challenge.Datas[0].Data.BannerShow);

            mSignBtn.OnClick = (btn) =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageSeedSign>(mActivity);
            };
            mBattleBtn.OnClick = (btn) =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageSeedBattle>(mActivity);
            };
            // Runs between the button hookups and wires whichever of the continuity and
            // accumulation buttons applies.
            CheckActivity();
            mTurntableBtn.OnClick = (btn) =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageSeedTurntable>(mActivity);
            };
            mPassBtn.OnClick = (btn) =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageSeedPass>(mActivity);
            };
            mCopyBtn.OnClick = (btn) =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageSeedCopy>(mActivity);
            };

            // Run once before the handlers are attached so the tips are right on open; the
            // accumulation tip is set up inside CheckActivity, and only in the group 6 branch.
            UpdateSignTips();
            UpdateBattleTips();
            UpdatePassTips();

            mActivity.Sign.OnRefresh += UpdateSignTips;
            mActivity.EveryDayMission.OnRefresh += UpdateBattleTips;
            mActivity.AccumulationMission.OnRefresh += UpdateBattleTips;
            mActivity.PassProgress1.OnRefresh += UpdatePassTips;
            mActivity.PassProgress2.OnRefresh += UpdatePassTips;
        }

        /// <summary>
        /// Chooses the variant from GiftMission.GroupId. Group 6 hides the continuity button and
        /// closes any open gift-package page; any other group hides the accumulation button and
        /// closes any open accumulation page. Each branch also sets the banner name text and wires
        /// the remaining button.
        /// </summary>
        public void CheckActivity()
        {
            if (mActivity.GiftMission.GroupId == 6)//累计消费
            {
                mContinuityBtn.gameObject.SetActive(false);
                // GetPanel may return null when the page is not open, which the ?. allows for.
                GameUi.Instance.GetPanel<PageSeedGiftPackage>()?.Close();//关闭连续充值界面
                UpdateAccumulationTips();
                mActivity.GiftMission.OnRefresh += UpdateAccumulationTips;
                mContinuityActivityName.text = TEXT.ActivitySeedBanner_05;
                mAccumulationBtn.OnClick = (btn) =>
                {
                    ActivityUtils.HidePanel(this);
                    GameUi.Instance.CreatePanel<PageSeedAccumulation>(mActivity);
                };
            }
            else//连续充值
            {
                mAccumulationBtn.gameObject.SetActive(false);
                GameUi.Instance.GetPanel<PageSeedAccumulation>()?.Close();//关闭累计消费界面
                mContinuityActivityName.text = TEXT.ActivitySeedBanner_06;
                mContinuityBtn.OnClick = (btn) =>
                {
                    ActivityUtils.HidePanel(this);
                    GameUi.Instance.CreatePanel<PageSeedGiftPackage>(mActivity);
                };
            }
        }

        private void UpdateSignTips()
        {
            if (mSignTip == null)
                mSignTip = CreateListitem<UnitBonusTips>(mSignTipNode);
            mSignTip.SetCount(mActivity.Sign.GetBonusCount());
        }

        private void UpdateBattleTips()
        {
            if (mBattleTip == null)
                mBattleTip = CreateListitem<UnitBonusTips>(mBattleTipNode);
            // The battle tip adds the daily missions' shown-data bonuses to the accumulation
            // missions' bonuses.
            mBattleTip.SetCount(mActivity.EveryDayMission.GetShowDatasBonusCount() + mActivity.AccumulationMission.GetBonusCount());
        }

        private void UpdateAccumulationTips()
        {
            if (mAccumulationTip == null)
                mAccumulationTip = CreateListitem<UnitBonusTips>(mAccumulationTipNode);
            mAccumulationTip.SetCount(mActivity.GiftMission.GetBonusCount());
        }

        private void UpdatePassTips()
        {
            // Same owned-pass check as on the sub-pages: nothing is shown until the first pass
            // purchase entry has been gained.
            if (mActivity.Purchase.Datas[0].GainedCount == 0)
                return;

            if (mPassTip == null)
                mPassTip = CreateListitem<UnitBonusTips>(mPassTipNode);
            mPassTip.SetCount(mActivity.PassProgress1.GetBonusCount() + mActivity.PassProgress2.GetBonusCount());
        }

        protected override void OnClose()
        {
            base.OnClose();
            // These are assigned null rather than having one handler removed, which drops every
            // handler on these events, including any still attached by sub-pages.
            mActivity.Sign.OnRefresh = null;
            mActivity.EveryDayMission.OnRefresh = null;
            mActivity.AccumulationMission.OnRefresh = null;
            if (mActivity.GiftProgress != null)
                mActivity.GiftProgress.OnRefresh = null;
            mActivity.GiftMission.OnRefresh = null;
            mActivity.PassProgress1.OnRefresh = null;
            mActivity.PassProgress2.OnRefresh = null;

            // Tells the main home page, if open, to refresh its activity entry, for example its
            // red dot.
            GameUi.Instance.GetPanel<PageHome>()?.RefreshActivityEntry();
        }
    }

    /// <summary>
    /// Pass page of this activity, bound to the activity's pass purchase and two progress tracks,
    /// with no third track.
    /// </summary>
    [UiBind("Other/Activity/Seed/PageSeedPass")]
    public class PageSeedPass : PageAegisPass
    {

        protected override ActivityPurchaseCommon Purchase => (mActivity as ActivitySeedHome).Purchase;
        protected override ActivityProgressGiftCommon PassProgress1 => (mActivity as ActivitySeedHome).PassProgress1;
        protected override ActivityProgressGiftCommon PassProgress2 => (mActivity as ActivitySeedHome).PassProgress2;
        protected override ActivityProgressGiftCommon PassProgress3 => null;

        protected override void GoBack()
        {
            // Reshows the first hidden sub-page found in this order and falls back to the home
            // page. If both the sign and copy pages were hidden, the sign page would be shown,
            // because it is checked first.
            if (!ActivityUtils.ShowPanel<PageSeedAccumulation>())
            if (!ActivityUtils.ShowPanel<PageSeedBattle>())
            if (!ActivityUtils.ShowPanel<PageSeedContinuity>())
            if (!ActivityUtils.ShowPanel<PageSeedSign>())
            if (!ActivityUtils.ShowPanel<PageSeedTurntable>())
            if (!ActivityUtils.ShowPanel<PageSeedCopy>())            
            ActivityUtils.ShowPanel<PageSeedHome>();
        }
    }

    /// <summary>
    /// Sign-in page. It builds one element per sign-in entry, refreshes them when the sign-in
    /// module updates, and carries the same pass button and tip as the other sub-pages.
    /// </summary>
    [UiBind("Other/Activity/Seed/PageSeedSign")]
    public class PageSeedSign : BaseActivityWidget
    {
        [UiBind("规则")]
        protected GameObject Rule;
        [UiBind("签到挂点")]
        protected GameObject SignNode;
        [UiBind("通行证")]
        protected UIBtn mPassBtn;
        [UiBind("通行证提示")]
        protected GameObject mPassTipNode;

        private UnitBonusTips mPassTip;

        protected BaseActivity mActivity;
        protected ActivitySignCommon Sign => (mActivity as ActivitySeedHome).Sign;

        protected override void OnStart()
        {
            base.OnStart();

            // A soft cast, so a wrong parameter makes the page return before wiring anything,
            // leaving the pass button without a handler.
            mActivity = mParam as BaseActivity;
            if (mActivity == null) return;
            InitRule(Rule, Sign.MainData.Des);
            CreateSignElement();
            Sign.OnRefresh += SignRefresh;
            // Called after SignRefresh is attached, so any refresh it raises already reaches the
            // new elements.
            Sign.Refresh();

            mPassBtn.OnClick = GoPass;
            UpdatePassTips();
            PassProgress1.OnRefresh += UpdatePassTips;
            PassProgress2.OnRefresh += UpdatePassTips;
        }

        protected void CreateSignElement()
        {
            // One ElementSeedSign per entry in Sign.Datas under SignNode, with the sign module
            // passed as the element parameter.
            CreateElement<ElementSeedSign, ActivitySignCommonData>(SignNode, Sign.Datas, null, Sign);
        }

        private void UpdatePassTips()
        {
            if (PassPurchase.Datas[0].GainedCount == 0)
                return;

            if (mPassTip == null)
                mPassTip = CreateListitem<UnitBonusTips>(mPassTipNode);
            mPassTip.SetCount(PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount());
        }

        protected virtual ActivityPurchaseCommon PassPurchase => (mActivity as ActivitySeedHome).Purchase;
        protected virtual ActivityProgressGiftCommon PassProgress1 => (mActivity as ActivitySeedHome).PassProgress1;
        protected virtual ActivityProgressGiftCommon PassProgress2 => (mActivity as ActivitySeedHome).PassProgress2;
        protected void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageSeedPass>(mActivity);
        }

        /// <summary>
        /// Refreshes every sign element for the sign-in function, passing the module's current day.
        /// </summary>
        private void SignRefresh() => RefreshAllElement(Sign.CurDay, ActivityFunctionType.Sign);

        protected override void OnClose()
        {
            base.OnClose();
            Sign.OnRefresh -= SignRefresh;
            PassProgress1.OnRefresh -= UpdatePassTips;
            PassProgress2.OnRefresh -= UpdatePassTips;
            // Closing the sign page always brings back the home page through GoBack.
            GoBack();
        }

        protected void GoBack()
        {
            ActivityUtils.ShowPanel<PageSeedHome>();
        }
    }
}
