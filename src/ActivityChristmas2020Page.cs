using ProtoMsg;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBindAttribute("Other/Activity/Christmas2020/PageChristmas2020Battle")]
    //战斗任务
    public class PageChristmas2020Battle : PageAegisBattle
    {
        protected override ActivityMissionCommon EveryDayMission => (mActivity as ActivityChristmas2020).EveryDayMission;

        protected override ActivityMissionCommon AccumulationMission => (mActivity as ActivityChristmas2020).AccumulationMission;

        protected override ActivityPurchaseCommon Purchase => (mActivity as ActivityChristmas2020).Purchase;

        protected override ActivityProgressGiftCommon PassProgress1 => (mActivity as ActivityChristmas2020).PassProgress1;

        protected override ActivityProgressGiftCommon PassProgress2 => (mActivity as ActivityChristmas2020).PassProgress2;

        protected override ActivityProgressGiftCommon PassProgress3 => (mActivity as ActivityChristmas2020).PassProgress3;

        protected override UnitAegisBattleElement GetBattleItem(ActivityMissionCommonData data, Action<int, Action, Action> request, object param = null)
        {
            return CreateListitem<UnitChristmas2020BattleElement>(Node, data, request, param);
        }

        protected override void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageChristmas2020Pass>(mActivity);
        }

        protected override void GoBack()
        {
            ActivityUtils.ShowPanel<PageChristmas2020Home>();
        }
    }

    [UiBindAttribute("Other/Activity/Christmas2020/UnitChristmas2020BattleElement")]
    //战斗任务
    public class UnitChristmas2020BattleElement : UnitAegisBattleElement
    {

    }

    [UiBindAttribute("Other/Activity/Christmas2020/PageChristmas2020BestKing")]
    //最强大魔王
    public class PageChristmas2020BestKing : BaseActivityWidget
    {
        [UiBindAttribute("奖励容器")]
        protected GameObject mRewardContainer;
        [UiBindAttribute("第一名")]
        protected UnitChristmas2020BestKingRankItem mFirRank;
        [UiBindAttribute("第二名")]
        protected UnitChristmas2020BestKingRankItem mSecRank;
        [UiBindAttribute("第三名")]
        protected UnitChristmas2020BestKingRankItem mThrRank;
        [UiBindAttribute("我的排名")]
        protected UIText mMyRankTxt;
        [UiBindAttribute("排名 按钮")]
        protected UIBtn mRankBtn;

        [UiBindAttribute("规则节点")]
        protected GameObject Rule;

        [UiBindAttribute("通行证")]
        protected UIBtn mPassBtn;
        [UiBindAttribute("通行证提示")]
        protected GameObject mPassTipNode;

        UnitBonusTips mPassTip;

        protected BaseActivity mActivity;

        protected override void OnStart()
        {
            base.OnStart();

            // Not a main page, unlike the hub. This affects how the panel is treated when hidden
            // or shown.
            mIsMainPage = false;

            mActivity = mParam as BaseActivity;
            if (mActivity == null)
                return;

            SetRule();
            // Reward rows are sorted by config ID, so the list order follows the ID order rather
            // than the rank ranges.
            RankReward.Datas.Sort((ActivityRankItemCommonData l, ActivityRankItemCommonData r) => l.Data.ID.CompareTo(r.Data.ID));
            for (int i = 0; i < RankReward.Datas.Count; i++)
                CreateListitem<UnitChristmas2020BestKingRewardItem>(mRewardContainer, RankReward.Datas[i]);

            // A missing self entry, or a rank of 0, is shown as not ranked.
            var selfText = (PlayerManager.Instance.mRankArenaData.self_data == null || PlayerManager.Instance.mRankArenaData.self_data.rank == 0) ? TEXT.RANK_NOT_ON : PlayerManager.Instance.mRankArenaData.self_data.rank.ToString();
            mMyRankTxt.text = selfText;

            mRankBtn.OnClick = btn => FunLink.StateLink("RankArena");

            // Fewer than three ranked players leaves the extra podium slots as they were.
            if (PlayerManager.Instance.mRankArenaData.rank_data.Count > 0)
                mFirRank.Data = PlayerManager.Instance.mRankArenaData.rank_data[0];
            if (PlayerManager.Instance.mRankArenaData.rank_data.Count > 1)
                mSecRank.Data = PlayerManager.Instance.mRankArenaData.rank_data[1];
            if (PlayerManager.Instance.mRankArenaData.rank_data.Count > 2)
                mThrRank.Data = PlayerManager.Instance.mRankArenaData.rank_data[2];

            mPassBtn.OnClick = GoPass;

            UpdatePassTips();

            PassProgress1.OnRefresh += UpdatePassTips;
            PassProgress2.OnRefresh += UpdatePassTips;
            PassProgress3.OnRefresh += UpdatePassTips;
        }

        void UpdatePassTips()
        {
            if (Purchase.Datas[0].GainedCount == 0)
                return;

            if (mPassTip == null)
                mPassTip = CreateListitem<UnitBonusTips>(mPassTipNode);

            mPassTip.SetCount((int)(PassProgress1.GetBonusCount() +
                PassProgress2.GetBonusCount() + PassProgress3.GetBonusCount()));
        }

        protected virtual ActivityPurchaseCommon Purchase => (mActivity as ActivityChristmas2020).Purchase;

        protected virtual ActivityProgressGiftCommon PassProgress1 => (mActivity as ActivityChristmas2020).PassProgress1;

        protected virtual ActivityProgressGiftCommon PassProgress2 => (mActivity as ActivityChristmas2020).PassProgress2;

        protected virtual ActivityProgressGiftCommon PassProgress3 => (mActivity as ActivityChristmas2020).PassProgress3;

        protected virtual void SetRule()
        {
            InitRule(Rule, RankReward.MainData.Des);
        }

        protected virtual ActivityRankItemCommon RankReward => (mActivity as ActivityChristmas2020).Rank;

        /// <summary>
        /// GoBack runs before the handlers are removed, and base.OnClose is not called here.
        /// </summary>
        protected override void OnClose()
        {
            GoBack();

            PassProgress1.OnRefresh -= UpdatePassTips;
            PassProgress2.OnRefresh -= UpdatePassTips;
            PassProgress3.OnRefresh -= UpdatePassTips;
        }

        protected virtual void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageChristmas2020Pass>(mActivity);
        }

        protected virtual void GoBack()
        {
            ActivityUtils.ShowPanel<PageChristmas2020Home>();
        }
    }

    [UiBindAttribute("Other/Activity/Christmas2020/UnitChristmas2020BestKingRewardItem")]
    public class UnitChristmas2020BestKingRewardItem : BaseElement
    {
        [UiBindAttribute("奖励容器")]
        protected GameObject mRewardContainer;
        [UiBindAttribute("所有道具")]
        protected ItemPvEAutoFight[] mRewardItems;
        [UiBindAttribute("第一名")]
        protected GameObject mFirRank;
        [UiBindAttribute("第二名")]
        protected GameObject mSecRank;
        [UiBindAttribute("第三名")]
        protected GameObject mThrRank;
        [UiBindAttribute("排名")]
        protected UIText mRankTxt = null;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action = null, object param = null)
        {
            base.InitData(data, action, param);

            var info = (ActivityRankItemCommonData)data;

            // Rank is either "N" or "A#B". The first number picks the medal, and ranks above 3
            // show the range as text. For example, "4#10" displays as "4-10".
            var rank = Int32.Parse(info.Data.Rank.Split('#')[0]);
            mFirRank.SetActive(rank == 1);
            mSecRank.SetActive(rank == 2);
            mThrRank.SetActive(rank == 3);

            if (rank > 3)
            {
                mRankTxt.gameObject.SetActive(true);
                mRankTxt.text = info.Data.Rank.Replace('#', '-');
            }
            else
                mRankTxt.gameObject.SetActive(false);

            // Rewards use the form "id#count|id#count".
            var rewards = info.Data.Reward.Split('|');
            // The loop covers whichever is longer. Extra rewards clone the first slot, and
            // leftover slots are hidden.
            var count = Mathf.Max(rewards.Length, mRewardItems.Length);
            for (int i = 0; i < count; i++)
            {
                if (i < rewards.Length)
                {
                    var items = ActivityUtils.Split(rewards[i], '#');
                    if (i < mRewardItems.Length)
                        mRewardItems[i].InitData(items[0], items[1]);
                    else
                        CloneListitem(mRewardItems[0], mRewardContainer).InitData(items[0], items[1]);
                }
                else
                    mRewardItems[i].SetShow(false);
            }
        }
    }

    public class UnitChristmas2020BestKingRankItem : ListitemHandler
    {
        [UiBindAttribute("玩家头像 图标")]
        private UIImage mAvatarFigure;
        [UiBindAttribute("玩家头像背景 图标")]
        private UIImage mAvatarFigureBG;
        [UiBindAttribute("玩家等级 节点")]
        private UnitLevelShow mPlayer1Lv = null;
        [UiBindAttribute("名字")]
        private UIText mNameTxt = null;
        [UiBindAttribute("玩家军衔 图标")]
        private UIImage mPlayer1Rank;
        [UiBindAttribute("玩家军衔名字 文本")]
        private UIText mPlayer1RankTxt;

        public PlayerRankData Data
        {
            set
            {
                // Setting this property fills every field at once. There is no getter.
                mAvatarFigure.UISetProtrait256((int)value.form.portrait);
                mAvatarFigureBG.UISetProtrait((int)value.form.background);
                mPlayer1Lv.Level = value.level;
                mNameTxt.text = value.name;

                mPlayer1Rank.UISetArenaImg(value.arena_type, value.arena_level, value.rank, value.arena_score);
                mPlayer1RankTxt.UISetArenaTxt(value.arena_type, value.arena_level, value.rank, value.arena_score);
            }
        }
    }

    [UiBindAttribute("Other/Activity/Christmas2020/PageChristmas2020Copy")]
    //副本
    public class PageChristmas2020Copy : PageAegisCopy
    {
        protected override void OnStart()
        {
            base.OnStart();

            mIsMainPage = false;
        }

        protected override ActivityChallengeCommon Challenge => (mActivity as ActivityChristmas2020).Challenge;

        protected override ActivityGiftCommon Gift => (mActivity as ActivityChristmas2020).Gift;

        protected override ActivityPurchaseCommon Purchase => (mActivity as ActivityChristmas2020).Purchase;

        protected override ActivityProgressGiftCommon PassProgress1 => (mActivity as ActivityChristmas2020).PassProgress1;

        protected override ActivityProgressGiftCommon PassProgress2 => (mActivity as ActivityChristmas2020).PassProgress2;

        protected override ActivityProgressGiftCommon PassProgress3 => (mActivity as ActivityChristmas2020).PassProgress3;

        protected override void SetRule()
        {
            InitRule(Rule, Challenge.Rule);
        }

        protected override void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageChristmas2020Pass>(mActivity);
        }

        protected override Type GetAutoFightType()
        {
            return typeof(DialogChristmas2020CopyChallengeConfirm);
        }

        protected override void GoBack()
        {
            // If the home page is no longer open, a new one is created instead of leaving nothing
            // shown.
            if (!ActivityUtils.ShowPanel<PageChristmas2020Home>())
                GameUi.Instance.CreatePanel<PageChristmas2020Home>(mActivity);
        }
    }

    [UiBindAttribute("Other/Activity/Christmas2020/DialogChristmas2020CopyChallengeConfirm")]
    //副本一键挑战确认
    public class DialogChristmas2020CopyChallengeConfirm : DialogCommonPVECopyChallengeConfirm
    {
        /// <summary>
        /// The confirm dialog opens the Christmas auto-fight dialog rather than the base one.
        /// </summary>
        protected override Type GetAutoFightType()
        {
            return typeof(DialogChristmas2020Copy);
        }

        protected override ActivityChallengeCommon Challenge => (mActivity as ActivityChristmas2020).Challenge;

        protected override ActivityGiftCommon Gift => (mActivity as ActivityChristmas2020).Gift;
    }

    [UiBindAttribute("Other/Activity/Christmas2020/DialogChristmas2020Copy")]
    public class DialogChristmas2020Copy : DialogCommonPVECopy
    {
        protected override ActivityChallengeCommon Challenge => (mActivity as ActivityChristmas2020).Challenge;

        protected override ActivityGiftCommon Gift => (mActivity as ActivityChristmas2020).Gift;

        protected override ElementActivityPvEAutoFight ActivityItem { get => CreateListitem<ElementChristmas2020CopyAutoFight>(Content, null); }
    }

    [UiBindAttribute("Other/Activity/Christmas2020/ElementChristmas2020CopyAutoFight")]
    //副本一键挑战
    public class ElementChristmas2020CopyAutoFight : ElementActivityPvEAutoFight
    {

    }
}
