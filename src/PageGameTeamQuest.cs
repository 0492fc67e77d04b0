/*
 * Drives the team activity's two-tab page: a quest tab listing daily or accumulation missions, and
 * an exchange tab listing gifts bought with one currency. OnStart takes the activity and the
 * requested tab name from an object array. It selects that tab and then sets up the quest side,
 * disabling the quest tab when the daily missions are out of time. The exchange list is built only
 * the first time its tab is shown. Mission and gift refreshes from the activity redraw the badges
 * and items until OnClose removes the handlers and shows the home page again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/GameTeam/PageGameTeamQuest")]
    public class PageGameTeamQuest : BaseActivityWidget
    {
        [UiBind("标签切换 节点")]
        private UIToggles mLabsToggles;
        [UiBind("说明 按钮")]
        private GameObject mDesBtn;
        [UiBind("任务面版 节点")]
        private GameObject mQuestPanel;
        [UiBind("兑换面版 节点")]
        private GameObject mExchangePanel;

        private ActivityGameTeamHome mActivity;

        [UiBind("任务切换 节点")]
        private UIToggles mQuestToggles;
        [UiBind("任务容器 节点")]
        private GameObject mQuestContainer;
        [UiBind("任务滚动栏 节点")]
        private ScrollRect mScrollRect;
        [UiBind("任务奖励提示 节点")]
        private GameObject mQuestTipNode;
        [UiBind("每日任务奖励提示 节点")]
        private GameObject mEveryDayTipNode;
        [UiBind("累积任务奖励提示 节点")]
        private GameObject mAccumulationTipNode;

        private UnitBonusTips mQuestTip;
        private UnitBonusTips mEveryDayTip;
        private UnitBonusTips mAccumulationTip;
        private List<UnitGameTeamQuestItem> elements = new List<UnitGameTeamQuestItem>();

        [UiBind("兑换商店容器 节点")]
        private GameObject mExchangeContainer;
        [UiBind("消耗道具icon 图标")]
        private UIImage mSpendIcon;
        [UiBind("消耗道具数量 文本")]
        private UIText mSpendCount;

        private bool mIsInitExchange = false;
        private List<UnitGameTeamExchangeItem> exchangeItems = new List<UnitGameTeamExchangeItem>();
        private int mPriceID = 0;

        protected override void OnStart()
        {
            base.OnStart();
            // mParam is expected as { activity, tab name }, in the form the home page buttons
            // build it.
            object[] pars = (object[])mParam;
            mActivity = pars[0] as ActivityGameTeamHome;

            mLabsToggles.OnToggled = LabToggles;
            InitRule(mDesBtn, mActivity.Data.Rule);

            // InitQuest runs after the initial toggle, so the daily time check can redirect a
            // "Quest" request to the exchange tab.
            mLabsToggles.Toggle(pars[1].ToString());
            InitQuest();
        }

        private void LabToggles(UIBtn btn)
        {
            // Any tab name other than Quest is treated as the exchange tab.
            if (btn.name == "Quest")
            {
                mQuestPanel.SetActive(true);
                mExchangePanel.SetActive(false);
            }
            else
            {
                mQuestPanel.SetActive(false);
                // The exchange list is built before its panel is shown; calls after the first
                // return at once.
                InitExchange();
                mExchangePanel.SetActive(true);
            }
        }

        protected override void OnClose()
        {
            // Removing RefreshExchangeItems does no harm even if the exchange tab never opened,
            // because removing a delegate that was never added does nothing in C#.
            mActivity.ScoreQuestEveryDayMission.OnRefresh -= RefreshQuest;
            mActivity.ScoreQuestAccumulationMission.OnRefresh -= RefreshQuest;
            mActivity.ExchangeGift.OnRefresh -= RefreshExchangeItems;
            // Closing brings back the home page that was hidden when this page opened.
            ActivityUtils.ShowPanel<PageGameTeamHome>();
        }

        #region 积分任务

        private void InitQuest()
        {
            mQuestToggles.OnToggled = ChangeMission;
            UpdateQuestTips();
            mActivity.ScoreQuestEveryDayMission.OnRefresh += RefreshQuest;
            mActivity.ScoreQuestAccumulationMission.OnRefresh += RefreshQuest;
            // When the daily set is out of time, the page first moves off the quest tab if it is
            // selected and then makes that tab unselectable.
            if (!mActivity.ScoreQuestEveryDayMission.InTime())
            {
                if (mLabsToggles.ToggledName.Equals("Quest")) 
                {
                    mLabsToggles.Toggle("Exchange");
                }
                mLabsToggles.SetValid("Quest", false);
            }
        }

        private void UpdateQuestTips()
        {
            if (mQuestTip == null) mQuestTip = CreateListitem<UnitBonusTips>(mQuestTipNode);
            mQuestTip.SetCount(mActivity.ScoreQuestEveryDayMission.GetShowDatasBonusCount() + mActivity.ScoreQuestAccumulationMission.GetBonusCount());
            if (mEveryDayTip == null) mEveryDayTip = CreateListitem<UnitBonusTips>(mEveryDayTipNode);
            if(mAccumulationTip == null) mAccumulationTip = CreateListitem<UnitBonusTips>(mAccumulationTipNode);
            mEveryDayTip.SetCount(mActivity.ScoreQuestEveryDayMission.GetShowDatasBonusCount());
            mAccumulationTip.SetCount(mActivity.ScoreQuestAccumulationMission.GetBonusCount());
        }

        //按钮点击回调
        private void ChangeMission(UIBtn btn)
        {
            // btn1 shows the daily set through ShowDatas; any other button shows the accumulation
            // set's full Datas.
            ActivityMissionCommon act;
            List<ActivityMissionCommonData> Datas = null;
            if ("btn1".Equals(btn.name))
            {
                act = mActivity.ScoreQuestEveryDayMission;
                Datas = act.ShowDatas;
            }
            else
            {
                act = mActivity.ScoreQuestAccumulationMission;
                Datas = act.Datas;
            }

            // Sort order puts ungained before gained, then complete before incomplete, then
            // ascending ID; for example, A gained, B complete and ungained, and C and D incomplete
            // with IDs 3 and 1 sort to B, D, C, A.
            act.Datas.Sort((l, r) =>
            {
                if (l.Gained != r.Gained) return l.Gained ? 1 : -1;
                else if (l.Complete != r.Complete) return l.Complete ? -1 : 1;
                return l.Data.ID - r.Data.ID;
            });

            // Item views are pooled: with 5 views and 3 missions, the first 3 are reinitialised
            // and shown and the last 2 are hidden; with 3 views and 5 missions, 2 new views are
            // created.
            int maxCount = Mathf.Max(Datas.Count, elements.Count);
            for (int i = 0; i < maxCount; i++)
            {
                if (i >= elements.Count)
                {
                    UnitGameTeamQuestItem item = CreateListitem<UnitGameTeamQuestItem>(mQuestContainer, Datas[i], act.Gained);
                    elements.Add(item);
                }
                else
                {
                    if (i < Datas.Count)
                    {
                        elements[i].InitData(Datas[i], act.Gained);
                        elements[i].SetShow(true);
                    }
                    else elements[i].SetShow(false);
                }
            }
            // A normalized position of 1 scrolls the list back to the top after each switch.
            mScrollRect.verticalNormalizedPosition = 1;
        }

        private void RefreshQuest()
        {
            UpdateQuestTips();
            // Existing views redraw from their own data; the list is not sorted again here.
            elements.ForEach(item => item.Refresh());
            // This repeats the check from InitQuest, so the quest tab closes if time runs out
            // while the page is open.
            if (!mActivity.ScoreQuestEveryDayMission.InTime())
            {
                if (mLabsToggles.ToggledName.Equals("Quest"))
                {
                    mLabsToggles.Toggle("Exchange");
                }
                mLabsToggles.SetValid("Quest", false);
            }
        }

        #endregion

        #region 兑换
        private void InitExchange()
        {
            // The list is built once per page, and later tab switches reuse the same items.
            if (mIsInitExchange) return;
            mIsInitExchange = true;
            UnitGameTeamExchangeItem firstItem = null;
            for (int i = 0; i < mActivity.ExchangeGift.Datas.Count; i++)
            {
                if (exchangeItems.Count == 0)
                {
                    // Only the first item comes from the prefab; the rest are clones of it, each
                    // initialised in the loop, and the first item is initialised after the loop.
                    firstItem = CreateListitem<UnitGameTeamExchangeItem>(mExchangeContainer);
                    exchangeItems.Add(firstItem);
                }
                else
                {
                    UnitGameTeamExchangeItem item = CloneListitem(firstItem, mExchangeContainer);
                    item.InitData(mActivity.ExchangeGift.Datas[i], mActivity.ExchangeGift.BuyGift);
                    exchangeItems.Add(item);
                }
            }
            if (firstItem != null) firstItem.InitData(mActivity.ExchangeGift.Datas[0], mActivity.ExchangeGift.BuyGift);
            // The spend display uses the currency id before '#' in the first gift's NewPrice, so
            // at least one gift must exist; for example "1001#50" gives price id 1001.
            mPriceID = int.Parse(mActivity.ExchangeGift.Datas[0].Data.NewPrice.Split('#')[0]);
            mSpendIcon.UISetProp(mPriceID);
            mSpendCount.text = ItemManager.Instance.GetItemCount(mPriceID).ToString();
            // The handler is added here, after the items exist, and OnClose removes it.
            mActivity.ExchangeGift.OnRefresh += RefreshExchangeItems;
        }

        private void RefreshExchangeItems()
        {
            exchangeItems.ForEach(item => item.Refresh());
        }

        public void UpdateSpendItem()
        {
            // Reads again the owned amount of the price item; mPriceID stays 0 until the exchange
            // tab has been built.
            mSpendCount.text = ItemManager.Instance.GetItemCount(mPriceID).ToString();
        }

        #endregion
    }
}
