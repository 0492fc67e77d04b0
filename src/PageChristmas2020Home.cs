/*
 * Main page of the activity, taking the ActivityChristmas2020 passed as the panel parameter and
 * showing its time. Each button hides this page and opens a sub-page with the same activity. Three
 * reward badges are created lazily and refreshed once on start, then again whenever the sign,
 * mission or pass components raise OnRefresh. OnClose removes exactly those handlers and asks the
 * home page to refresh its activity entry. The rank button first requests arena rank data and
 * opens its page only after a successful reply.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using ProtoMsg;
using Table;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Christmas2020/PageChristmas2020Home")]
    public class PageChristmas2020Home : BaseActivityWidget
    {
        [UiBind("时间")]
        private UIText mTime;

        [UiBind("签到")]
        private UIBtn mSignBtn;

        [UiBind("作战")]
        private UIBtn mBattleBtn;

        [UiBind("副本")]
        private UIBtn mCopyBtn;

        [UiBind("通行证")]
        private UIBtn mPassBtn;

        [UiBind("最强王牌")]
        private UIBtn mBestKingBtn;

        [UiBind("签到提示")]
        private GameObject mSignTipNode;

        [UiBind("作战提示")]
        private GameObject mBattleTipNode;

        [UiBind("通行证提示")]
        private GameObject mPassTipNode;

        private UnitBonusTips mSignTip;
        private UnitBonusTips mBattleTip;
        private UnitBonusTips mPassTip;

        private ActivityChristmas2020 mActivity;

        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = true;

            // This is a hard cast, so a parameter of any other type throws InvalidCastException
            // here, unlike the as-cast in the sign page.
            mActivity = (ActivityChristmas2020)mParam;

            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup, mActivity.GetType(), mActivity.Data.Version);

            mTime.text = ActivityUtils.GetActivityTime(mActivity.Time.strDate, mActivity.Time.strTime, (int)mActivity.Time.uiDay);

            mSignBtn.OnClick = btn =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageChristmas2020Sign>(mActivity);
            };

            mBattleBtn.OnClick = btn =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageChristmas2020Battle>(mActivity);
            };

            mCopyBtn.OnClick = btn =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageChristmas2020Copy>(mActivity);
            };

            mPassBtn.OnClick = btn =>
            {
                ActivityUtils.HidePanel(this);
                GameUi.Instance.CreatePanel<PageChristmas2020Pass>(mActivity);
            };

            mBestKingBtn.OnClick = btn => StartCoroutine(ComeToBestKing());

            // The badges are filled once before subscribing, so they show current counts even if
            // no refresh event follows.
            UpdateSignTips();
            UpdateBattleTips();
            UpdatePassTips();

            mActivity.Sign.OnRefresh += UpdateSignTips;
            mActivity.EveryDayMission.OnRefresh += UpdateBattleTips;
            mActivity.AccumulationMission.OnRefresh += UpdateBattleTips;
            mActivity.PassProgress1.OnRefresh += UpdatePassTips;
            mActivity.PassProgress2.OnRefresh += UpdatePassTips;
            mActivity.PassProgress3.OnRefresh += UpdatePassTips;
        }

        private IEnumerator ComeToBestKing()
        {
            // Yielding the wait handler suspends the coroutine until the rank response arrives.
            GameNet.xWaitNetHandler data = GameNet.Main.Request(MsgModule.MODULE_RANK, MsgModule_Rank.MsgId.MSG_GETARENARANK_CS, new Msg_GetArenaRank_CS());
            yield return data;

            // On a nonzero result code, the text for that code is flashed and this page stays
            // visible.
            if (data.NetResultCode != 0U)
            {
                PageFlashTip.ShowFlashTip(TEXT.Get(data.NetResultCode.ToString()));
                yield break;
            }

            // The rank data is stored on the player manager before the rank page opens, since that
            // page receives only the activity.
            PlayerManager.Instance.mRankArenaData = GameNet.Deserialize<Msg_GetArenaRank_SC>(data.NetData);

            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageChristmas2020BestKing>(mActivity);
        }

        private void UpdateSignTips()
        {
            // The ??= creates the badge on the first call only; later refreshes reuse it.
            mSignTip ??= this.CreateListitem<UnitBonusTips>(mSignTipNode);
            mSignTip.SetCount(mActivity.Sign.GetBonusCount());
        }

        private void UpdateBattleTips()
        {
            mBattleTip ??= this.CreateListitem<UnitBonusTips>(mBattleTipNode);
            // This is the same sum as the mission part of ActivityChristmas2020.GetBonusCount, so
            // the page badge and the entry badge agree.
            mBattleTip.SetCount(mActivity.EveryDayMission.GetShowDatasBonusCount() + mActivity.AccumulationMission.GetBonusCount());
        }

        private void UpdatePassTips()
        {
            // Until the first purchase entry is gained, the pass badge is not even created, so no
            // pass tip appears at all.
            if (mActivity.Purchase.Datas[0].GainedCount == 0U) return;
            mPassTip ??= this.CreateListitem<UnitBonusTips>(mPassTipNode);
            mPassTip.SetCount(mActivity.PassProgress1.GetBonusCount() + mActivity.PassProgress2.GetBonusCount() + mActivity.PassProgress3.GetBonusCount());
        }

        protected override void OnClose()
        {
            base.OnClose();

            // These removals must mirror the subscriptions in OnStart, or the components keep
            // calling handlers of this closed page.
            mActivity.Sign.OnRefresh -= UpdateSignTips;
            mActivity.EveryDayMission.OnRefresh -= UpdateBattleTips;
            mActivity.AccumulationMission.OnRefresh -= UpdateBattleTips;
            mActivity.PassProgress1.OnRefresh -= UpdatePassTips;
            mActivity.PassProgress2.OnRefresh -= UpdatePassTips;
            mActivity.PassProgress3.OnRefresh -= UpdatePassTips;

            GameUi.Instance.GetPanel<PageHome>()?.RefreshActivityEntry();
        }
    }
}
