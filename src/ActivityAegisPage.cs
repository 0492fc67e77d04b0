/*
 * Holds and shows the Aegis activity. ActivityAegisHome keeps one data object per feature:
 * sign-in, two mission groups, a purchase, three pass-progress tracks, a challenge and a gift. It
 * fills them all from one deserialized message in OnLoad, then routes later server pushes to them
 * by group id. PageAegisHome is the entry page; its buttons hide it and open sub-pages, and its
 * tip badges follow the data objects' OnRefresh events between OnStart and OnClose. PageAegisPass
 * and UnitAegisPassElement show the pass purchase and its three reward tracks, whose rewards can
 * be claimed only after the purchase has been bought at least once. DialogAegisCopy points the
 * shared PvE copy dialog at this activity's challenge and gift data.
 */
using ProtoMsg;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBindAttribute("Other/Activity/Aegis/DialogAegisCopy")]
    public class DialogAegisCopy : DialogCommonPVECopy
    {
        /// <summary>
        /// The cast expects the dialog to have been opened with an ActivityAegisHome, so Challenge
        /// and Gift are read straight from that activity.
        /// </summary>
        protected override ActivityChallengeCommon Challenge => (mActivity as ActivityAegisHome).Challenge;

        protected override ActivityGiftCommon Gift => (mActivity as ActivityAegisHome).Gift;

        /// <summary>
        /// CreateListitem is called on every read of this property, so nothing is cached here.
        /// </summary>
        protected override ElementActivityPvEAutoFight ActivityItem { get => CreateListitem<ElementAegisCopyAutoFight>(Content, null); }
    }

    /// <summary>
    /// Adds nothing to its base class; it exists only so the item binds to the Aegis path in its
    /// UiBind attribute.
    /// </summary>
    [UiBindAttribute("Other/Activity/Aegis/ElementAegisCopyAutoFight")]
    public class ElementAegisCopyAutoFight : ElementActivityPvEAutoFight
    {

    }


    public class ActivityAegisHome : BaseActivity
    {
        /// <summary>
        /// Both mission objects are filled from the same vecMission list in OnLoad. They are told
        /// apart only by the third Init argument: 1 for daily and 2 for accumulated.
        /// </summary>
        public ActivityMissionCommon EveryDayMission = new ActivityMissionCommon();
        public ActivityMissionCommon AccumulationMission = new ActivityMissionCommon();
        public ActivitySignCommon Sign = new ActivitySignCommon();
        public ActivityPurchaseCommon Purchase = new ActivityPurchaseCommon();
        /// <summary>
        /// The three pass tracks share vecProgress in OnLoad and get group arguments 1, 2 and 3.
        /// UpdateProgress uses each track's GroupId to pick the one a push belongs to.
        /// </summary>
        public ActivityProgressGiftCommon PassProgress1 = new ActivityProgressGiftCommon();
        public ActivityProgressGiftCommon PassProgress2 = new ActivityProgressGiftCommon();
        public ActivityProgressGiftCommon PassProgress3 = new ActivityProgressGiftCommon();
        public ActivityChallengeCommon Challenge = new ActivityChallengeCommon();
        public ActivityGiftCommon Gift = new ActivityGiftCommon();

        /// <summary>
        /// Gives each data object the module and activity ids plus a group argument. Update*
        /// compares incoming group ids against these objects' GroupId values, so this must run
        /// before any push arrives.
        /// </summary>
        public override void InitData()
        {
            base.InitData();

            EntryIcon = Data.EntryIcon;

            Sign.Init(ModuleId, ActivityId, 0);
            Purchase.Init(ModuleId, ActivityId, 0);
            
            PassProgress1.Init(ModuleId, ActivityId, 1);
            PassProgress2.Init(ModuleId, ActivityId, 2);
            PassProgress3.Init(ModuleId, ActivityId, 3);

            EveryDayMission.Init(ModuleId, ActivityId, 1);
            AccumulationMission.Init(ModuleId, ActivityId, 2);

            Challenge.Init(ModuleId, ActivityId, 0);
            Gift.Init(ModuleId, ActivityId, 0);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);

            // Base OnLoad sees every payload. Only a payload for this activity's own id is
            // deserialized and spread across the data objects.
            if (activityId == ActivityId)
            {
                var info = GameNet.Deserialize<MsgGameActivity_AegisGundam>(oData);

                Sign.OnLoadData(info.vecSign);

                // Each list is passed whole to every object that shares it. Nothing here splits
                // the list by group.
                EveryDayMission.OnLoadData(info.vecMission);
                AccumulationMission.OnLoadData(info.vecMission);

                PassProgress1.OnLoadData(info.vecProgress);
                PassProgress2.OnLoadData(info.vecProgress);
                PassProgress3.OnLoadData(info.vecProgress);

                Purchase.OnLoadData(info.vecPurchase);

                Challenge.OnLoadData(info.vecCopy);
                Gift.OnLoadData(info.vecMarket);
            }
        }

        protected override void UpdateMission(byte[] data, int groupId = 0)
        {
            base.UpdateMission(data, groupId);

            // Any group id other than the daily one goes to the accumulation missions, including
            // the default 0. With group ids 1 and 2, a push for group 2 or group 5 both land in
            // AccumulationMission.
            if (groupId == EveryDayMission.GroupId)
                EveryDayMission.SetDataFromServerPush(data, groupId);
            else
                AccumulationMission.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateSign(byte[] data, int groupId = 0)
        {
            base.UpdateSign(data, groupId);

            // A sign push is always handed on with group 0, whatever groupId arrived.
            Sign.SetDataFromServerPush(data, 0);
        }

        protected override void UpdatePruchase(byte[] data, int groupId = 0)
        {
            base.UpdatePruchase(data, groupId);

            Purchase.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateProgress(byte[] data, int groupId = 0)
        {
            base.UpdateProgress(data, groupId);

            // A progress push whose group id matches none of the three tracks is dropped.
            if (groupId == PassProgress1.GroupId)
                PassProgress1.SetDataFromServerPush(data, groupId);
            else if (groupId == PassProgress2.GroupId)
                PassProgress2.SetDataFromServerPush(data, groupId);
            else if (groupId == PassProgress3.GroupId)
                PassProgress3.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateChallenge(byte[] data, int groupId = 0)
        {
            base.UpdateChallenge(data, groupId);
            Challenge.SetDataFromServerPush(data, groupId);
        }

        protected override void UpdateGifts(byte[] data, int groupId = 0)
        {
            base.UpdateGifts(data, groupId);
            Gift.SetDataFromServerPush(data, groupId);
        }

        /// <summary>
        /// Pass rewards count only once the first purchase entry has been bought at least once. For
        /// example, sign 1, daily 2 and accumulated 0 with nothing bought gives 3, whatever the
        /// pass tracks hold. Purchase.Datas must have at least one entry.
        /// </summary>
        public override int GetBonusCount()
        {
            return Sign.GetBonusCount() +
                EveryDayMission.GetBonusCount() +
                AccumulationMission.GetBonusCount() +
                (Purchase.Datas[0].GainedCount == 0 ? 0 : PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount() + PassProgress3.GetBonusCount());
        }
    }

    [UiBindAttribute("Other/Activity/Aegis/PageAegisHome")]
    public class PageAegisHome : BaseActivityWidget
    {
        [UiBindAttribute("时间")]
        UIText mTime;
        [UiBindAttribute("签到")]
        UIBtn mSignBtn;
        [UiBindAttribute("作战")]
        UIBtn mBattleBtn;
        [UiBindAttribute("副本")]
        UIBtn mCopyBtn;
        [UiBindAttribute("通行证")]
        UIBtn mPassBtn;
        [UiBindAttribute("签到提示")]
        GameObject mSignTipNode;
        [UiBindAttribute("作战提示")]
        GameObject mBattleTipNode;
        [UiBindAttribute("通行证提示")]
        GameObject mPassTipNode;

        /// <summary>
        /// The badge widgets are created lazily by the Update*Tips methods on their first call.
        /// </summary>
        UnitBonusTips mSignTip, mBattleTip, mPassTip;

        ActivityAegisHome mActivity;

        protected override void OnStart()
        {
            base.OnStart();

            mIsMainPage = true;

            // This is a direct cast, so opening the page with anything other than an
            // ActivityAegisHome throws here.
            mActivity = (ActivityAegisHome)mParam;
            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup, mActivity.GetType(), mActivity.Data.Version);

            mTime.text = ActivityUtils.GetActivityTime(mActivity.Time.strDate, mActivity.Time.strTime, (int)mActivity.Time.uiDay);

            // Each button hides this page before creating its sub-page. PageAegisPass.GoBack shows
            // a hidden page again when the pass page closes.
            mSignBtn.OnClick = (btn) =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageActivityAegisSign>(mActivity);
            };

            mBattleBtn.OnClick = (btn) =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageAegisBattle>(mActivity);
            };

            mCopyBtn.OnClick = (btn) =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageAegisCopy>(mActivity);
            };

            mPassBtn.OnClick = (btn) =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageAegisPass>(mActivity);
            };

            // Draws the badges once with the current data before subscribing, so they are correct
            // even if no refresh event ever fires.
            UpdateSignTips();
            UpdateBattleTips();
            UpdatePassTips();

            // These six subscriptions are mirrored exactly in OnClose. Without that, a closed page
            // would keep receiving refresh callbacks.
            mActivity.Sign.OnRefresh += UpdateSignTips;
            mActivity.EveryDayMission.OnRefresh += UpdateBattleTips;
            mActivity.AccumulationMission.OnRefresh += UpdateBattleTips;
            mActivity.PassProgress1.OnRefresh += UpdatePassTips;
            mActivity.PassProgress2.OnRefresh += UpdatePassTips;
            mActivity.PassProgress3.OnRefresh += UpdatePassTips;
        }

        void UpdateSignTips()
        {
            if (mSignTip == null)
                mSignTip = CreateListitem<UnitBonusTips>(mSignTipNode);

            mSignTip.SetCount(mActivity.Sign.GetBonusCount());
        }

        void UpdateBattleTips()
        {
            if (mBattleTip == null)
                mBattleTip = CreateListitem<UnitBonusTips>(mBattleTipNode);

            // Daily missions are counted through GetShowDatasBonusCount, while accumulated
            // missions use GetBonusCount. ActivityAegisHome.GetBonusCount uses GetBonusCount for
            // both.
            mBattleTip.SetCount(mActivity.EveryDayMission.GetShowDatasBonusCount() + mActivity.AccumulationMission.GetBonusCount());
        }

        void UpdatePassTips()
        {
            // Until the pass is bought, the method returns before creating the badge, so no pass
            // badge appears at all.
            if (mActivity.Purchase.Datas[0].GainedCount == 0)
                return;

            if (mPassTip == null)
                mPassTip = CreateListitem<UnitBonusTips>(mPassTipNode);

            mPassTip.SetCount(mActivity.PassProgress1.GetBonusCount() +
                mActivity.PassProgress2.GetBonusCount() + mActivity.PassProgress3.GetBonusCount());
        }

        protected override void OnClose()
        {
            base.OnClose();

            mActivity.Sign.OnRefresh -= UpdateSignTips;
            mActivity.EveryDayMission.OnRefresh -= UpdateBattleTips;
            mActivity.AccumulationMission.OnRefresh -= UpdateBattleTips;
            mActivity.PassProgress1.OnRefresh -= UpdatePassTips;
            mActivity.PassProgress2.OnRefresh -= UpdatePassTips;
            mActivity.PassProgress3.OnRefresh -= UpdatePassTips;

            // The null-conditional call skips the home entry refresh when no PageHome panel
            // exists.
            GameUi.Instance.GetPanel<PageHome>()?.RefreshActivityEntry();
        }
    }

    [UiBindAttribute("Other/Activity/Aegis/PageAegisPass")]
    public class PageAegisPass : BaseActivityWidget
    {
        [UiBindAttribute("道具价格 文本")]
        protected UIText mBuyTxt;
        [UiBindAttribute("价格类型 图标")]
        protected UIImage mPriceType;
        [UiBindAttribute("充值 按钮")]
        protected UIBtn mRechargeBtn;
        /// <summary>
        /// Index 0 and 1 are always used, and index 2 only when PassProgress3 is not null.
        /// </summary>
        [UiBindAttribute("奖励列表 节点")]
        protected UnitAegisPassElement[] mAllRewards;

        protected BaseActivity mActivity;

        protected override void OnStart()
        {
            base.OnStart();

            // The virtual accessors below read from mActivity, so subclasses can point this page
            // at another activity type.
            mActivity = mParam as BaseActivity;

            // NewPrice must be a decimal integer string, because Int32.Parse throws otherwise.
            mBuyTxt.text = Utils.GetCurrency(Int32.Parse(Purchase.Datas[0].Data.NewPrice));
            mPriceType.UISetCurrency();
            mPriceType.SetNativeSize();

            // A full Refresh runs on both activity and purchase refreshes. Progress events only
            // update the progress shown on their own element.
            mActivity.OnRefresh += Refresh;
            Purchase.OnRefresh += Refresh;

            PassProgress1.OnRefresh += RefreshProgress1;
            PassProgress2.OnRefresh += RefreshProgress2;
            // PassProgress3 may be null in a subclass, in which case the third element is left
            // untouched throughout.
            if (PassProgress3 != null)
                PassProgress3.OnRefresh += RefreshProgress3;

            Refresh();
        }

        protected virtual ActivityPurchaseCommon Purchase => (mActivity as ActivityAegisHome).Purchase;

        protected virtual ActivityProgressGiftCommon PassProgress1 => (mActivity as ActivityAegisHome).PassProgress1;

        protected virtual ActivityProgressGiftCommon PassProgress2 => (mActivity as ActivityAegisHome).PassProgress2;

        protected virtual ActivityProgressGiftCommon PassProgress3 => (mActivity as ActivityAegisHome).PassProgress3;

        protected override void Refresh()
        {
            base.Refresh();

            // A Limit of 0 means there is no cap. With Limit 1 and GainedCount 1 the button hides,
            // while with Limit 0 and GainedCount 3 it stays visible.
            if (Purchase.Datas[0].Data.Limit == 0 || Purchase.Datas[0].GainedCount < Purchase.Datas[0].Data.Limit)
            {
                mRechargeBtn.gameObject.SetActive(true);
                mRechargeBtn.OnClick = (btn) => Purchase.Buy(Purchase.Datas[0].Data.RechargeID);
            }
            else
                mRechargeBtn.gameObject.SetActive(false);

            // PassCount must be set before InitData, because InitData calls Refresh, which reads
            // PassCount to decide whether the claim button shows.
            mAllRewards[0].PassCount = Purchase.Datas[0].GainedCount;
            mAllRewards[1].PassCount = Purchase.Datas[0].GainedCount;
            if (PassProgress3 != null)
                mAllRewards[2].PassCount = Purchase.Datas[0].GainedCount;

            // Each element gets the first entry of its track, the track's GainReward callback, and
            // the current Progress as the refresh parameter.
            mAllRewards[0].InitData(PassProgress1.Datas[0], PassProgress1.GainReward, PassProgress1.Progress);
            mAllRewards[1].InitData(PassProgress2.Datas[0], PassProgress2.GainReward, PassProgress2.Progress);
            if (PassProgress3 != null)
                mAllRewards[2].InitData(PassProgress3.Datas[0], PassProgress3.GainReward, PassProgress3.Progress);
        }

        protected virtual void RefreshProgress1()
        {
            mAllRewards[0].Refresh(PassProgress1.Progress);
        }

        protected virtual void RefreshProgress2()
        {
            mAllRewards[1].Refresh(PassProgress2.Progress);
        }

        protected virtual void RefreshProgress3()
        {
            mAllRewards[2].Refresh(PassProgress3.Progress);
        }

        protected override void OnClose()
        {
            base.OnClose();

            mActivity.OnRefresh -= Refresh;
            Purchase.OnRefresh -= Refresh;

            PassProgress1.OnRefresh -= RefreshProgress1;
            PassProgress2.OnRefresh -= RefreshProgress2;
            if (PassProgress3 != null)
                PassProgress3.OnRefresh -= RefreshProgress3;

            // Unsubscribes before navigating, so the shown page never triggers handlers on this
            // closing one.
            GoBack();
        }

        /// <summary>
        /// Shows the first of the sign, battle and copy pages for which ShowPanel returns true,
        /// checked in that order, and falls back to the home page.
        /// </summary>
        protected virtual void GoBack()
        {
            if (!ActivityUtils.ShowPanel<PageActivityAegisSign>())
                if (!ActivityUtils.ShowPanel<PageAegisBattle>())
                    if (!ActivityUtils.ShowPanel<PageAegisCopy>())
                        ActivityUtils.ShowPanel<PageAegisHome>();
        }
    }

    public class UnitAegisPassElement : BaseElement
    {
        /// <summary>
        /// Stores the claim callback given to InitData. Refresh wires it to the claim button.
        /// </summary>
        Action<int, Action, Action> mGainAct = null;
        /// <summary>
        /// A value of 0 is treated as "pass not bought", and the claim button stays hidden.
        /// </summary>
        public UInt32 PassCount = 0;

        [UiBindAttribute("说明 文本")]
        protected UIText mDesTxt;
        [UiBindAttribute("已领取 节点")]
        protected GameObject mGained;
        [UiBindAttribute("领取 按钮")]
        protected UIBtn mGainBtn;

        /// <summary>
        /// The description comes from the progress-gift data's Description key, and the param is
        /// forwarded to Refresh as the current progress.
        /// </summary>
        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);

            mDesTxt.text = TEXT.Get((mFunctionData as ActivityProgressGiftCommonData).Data.Description);
            mGainAct = action;

            Refresh(param);
        }

        public override void Refresh(object param = null)
        {
            base.Refresh(param);

            // This is an unboxing cast, so param must be a boxed uint. Any other type, or null,
            // throws.
            var progress = (uint)param;
            // There are three outcomes. Already claimed shows the claimed node. When not bought,
            // nothing shows. When bought, the button shows, but with a threshold of 50 and a
            // progress of 30 it is present yet invalid.
            if ((mFunctionData as ActivityProgressGiftCommonData).Gained)
            {
                mGained.SetActive(true);
                mGainBtn.gameObject.SetActive(false);
            }
            else
            {
                mGained.SetActive(false);

                if (PassCount != 0)
                {
                    mGainBtn.gameObject.SetActive(true);

                    if (progress >= (mFunctionData as ActivityProgressGiftCommonData).Data.Progress)
                    {
                        mGainBtn.IsValid = true;
                        // Claiming passes the item's progress threshold as the integer argument,
                        // with no success or failure callbacks.
                        mGainBtn.OnClick = (btn) => mGainAct((mFunctionData as ActivityProgressGiftCommonData).Data.Progress, null, null);
                    }
                    else
                        mGainBtn.IsValid = false;
                }
                else
                    mGainBtn.gameObject.SetActive(false);
            }
        }
    }
}
