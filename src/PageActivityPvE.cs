/*
 * Main page of the PvE activity, with a challenge tab and a halo exchange tab switched by toggles.
 * OnStart builds the challenge elements and one exchange row per item that meets its requirement,
 * reads the exchange currency from the first exchange price, and wires recharge to the first gift.
 * It then sets itself as the single OnRefresh handler of the activity and its three components and
 * triggers a refresh. OnEnable sets those handlers again when the page is re-enabled, for example
 * by DialogChallengeConfirm on close, and OnClose clears them.
 */
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/ActivityPvE/PageActivityPvE")]
    public class PageActivityPvE : BaseActivityWidget
    {
        [UiBind("Toggles")] UIToggles mToggles;
        [UiBind("按钮文本1")] UIText BtnTxt1;
        [UiBind("按钮文本2")] UIText BtnTxt2;
        [UiBind("按钮文本3")] UIText BtnTxt3;
        [UiBind("按钮文本4")] UIText BtnTxt4;
        [UiBind("挑战节点")] GameObject ChallengeNode;
        [UiBind("挑战挂点")] GameObject ChallengeContent;
        [UiBind("规则1")] GameObject Rule;
        [UiBind("规则2")] GameObject Rule2;
        [UiBind("时间文本")] UIText mTime;
        [UiBind("时间文本2")] UIText mTime2;
        [UiBind("当前剩余能量")] UIText CurVit;
        [UiBind("充能消耗ICON")] UIImage Currency;
        [UiBind("充能价格")] UIText Price;
        [UiBind("充能消耗ICON2")] UIImage Currency2;
        [UiBind("充能价格2")] UIText Price2;
        [UiBind("充能按钮")] GameObject BtnRecharge;
        [UiBind("兑换节点")] GameObject ExchangeNode;
        [UiBind("当前拥有halo文本")] UIText Havehalo;
        [UiBind("halo兑换挂点")] GameObject HaloContent;
        [UiBind("体力Icon")] UIImage VigourIcon;
        [UiBind("不能购买文本")] GameObject CantBuy;
        [UiBind("立即充能文本")] GameObject TxtRecharge;


        private ActivityPvE mActivity;
        private int mExchangeCurrency = 0;
        private List<ElementPvEExchange> mExchangeList = new List<ElementPvEExchange>();
        

        protected override void OnStart() {
            base.OnStart();

            mIsMainPage = true;
            mActivity = mParam as ActivityPvE;
            // Without an ActivityPvE param, OnStart returns before any binding is done.
            if (mActivity == null)
                return;
            ActivityUtils.UpdatePopup((HotFix_Project.PopupType)this.mActivity.Data.Popup, this.mActivity.GetType(), this.mActivity.Data.Version);
            
            mTime.text = ActivityUtils.GetActivityTime(mActivity.Time);
            mTime2.text = ActivityUtils.GetActivityTime(mActivity.Time);

            InitRule(Rule, mActivity.Data.Rule);
            InitRule(Rule2, mActivity.Data.Rule);
            CreateElement<ElementPvEChallenge, ActivityChallengeCommonData>(ChallengeContent, mActivity.Challenge.Datas, null, mActivity);

            mExchangeList.Clear();
            for (int i = 0; i < mActivity.Exchange.Datas.Count; i++)
            {
                ActivityGiftCommonData data1 = mActivity.Exchange.Datas[i];
                // The set of rows is fixed when the page opens: ExchangeRefresh only refreshes
                // existing rows, so an item that later meets its requirement gets no row.
                if (data1.MeetRequirement)
                {
                    var e = CreateListitem<ElementPvEExchange>(HaloContent);
                    // The row's buy action forwards the item ID and the success and failure
                    // callbacks to Exchange.ExchangeGift.
                    e.InitData(data1, (id, success, failed) => 
                    {
                        mActivity.Exchange.ExchangeGift(id, success, failed);
                    });
                    mExchangeList.Add(e);
                }
            }

            
            
            // The currency is taken from the first exchange item only; with no items it stays 0,
            // and ExchangeRefresh then leaves the held-halo text alone.
            if (mActivity.Exchange.Datas.Count > 0)
            {
                ActivityGiftCommonData data = mActivity.Exchange.Datas[0];
                int[] arr = ActivityUtils.Split(data.Data.NewPrice, '#');
                mExchangeCurrency = arr[0];
            }

            BtnTxt1.text = TEXT.Activity_Challenge_Toggle_1;
            BtnTxt2.text = TEXT.Activity_Challenge_Toggle_1;
            BtnTxt3.text = TEXT.Activity_Challenge_Toggle_2;
            BtnTxt4.text = TEXT.Activity_Challenge_Toggle_2;

            VigourIcon.UISetProp(mActivity.Challenge.VigourPropId);
            ActivityGiftCommonData gift = mActivity.Gift.Datas[0];
            // Both tabs show the currency icon and the raw amount from NewPrice until GiftRefresh
            // replaces the text with GetChangePrice.
            int[] arr1 = ActivityUtils.Split(gift.Data.NewPrice, '#');
            Currency.UISetProp(arr1[0]);
            Price.text = arr1[1];
            Currency2.UISetProp(arr1[0]);
            Price2.text = arr1[1];
            BtnRecharge.UIOnClick(btn => 
            {
                if (!gift.SoldOut)
                {
                    mActivity.Gift.BuyGift(mActivity.Gift.GetChangePrice(gift), gift.Data.GoodsID, null, null);
                }
            });
            
            mToggles.OnToggled += OnToggle;
            // Toggling "root" opens the challenge tab first; OnToggle matches only the button
            // names "root" and "recharge".
            mToggles.Toggle("root");
            // Plain assignment replaces any handler already on these components. The handlers are
            // set before mActivity.Refresh so the first refresh reaches them.
            mActivity.Challenge.OnRefresh = ChallengeRefresh;
            mActivity.Exchange.OnRefresh = ExchangeRefresh;
            mActivity.Gift.OnRefresh = GiftRefresh;
            mActivity.OnRefresh = Refresh;
            mActivity.Refresh();
        }

        private void GiftRefresh()
        {
            ActivityGiftCommonData gift = mActivity.Gift.Datas[0];
            // When sold out, CantBuy is shown and the recharge text and both currency icons are
            // hidden; the price text is still updated.
            CantBuy.SetActive(gift.SoldOut);
            TxtRecharge.SetActive(!gift.SoldOut);
            Currency.gameObject.SetActive(!gift.SoldOut);
            Currency2.gameObject.SetActive(!gift.SoldOut);
            Price.text = mActivity.Gift.GetChangePrice(gift);
            Price2.text = Price.text;
        }

        protected override void OnEnable() {
            base.OnEnable();
            mActivity.Challenge.OnRefresh = ChallengeRefresh;
            mActivity.Gift.OnRefresh = GiftRefresh;
            mActivity.Exchange.OnRefresh = ExchangeRefresh;
            mActivity.OnRefresh = Refresh;
            mActivity.Refresh();
        }

        void ChallengeRefresh()
        {
            RefreshAllElement(ActivityFunctionType.Challenge, 0, null);
            // Vigour shown here is the same value that DialogChallengeConfirm reads to compute
            // MaxCount.
            CurVit.text = mActivity.Challenge.Vigour;
        }

        void ExchangeRefresh()
        {
            // Each row recomputes its buy state from the current currency count, so rows update
            // after any exchange or purchase.
            mExchangeList.ForEach(val => val.Refresh());
            if (mExchangeCurrency > 0)
            {
                Havehalo.text = ItemManager.Instance.GetItemCount(mExchangeCurrency);
            }
        }

        private void OnToggle(UIBtn btn)
        {
            // Any other button name changes nothing.
            switch (btn.name)
            {
                case "root":
                    this.ChallengeNode.SetActive(true);
                    this.ExchangeNode.SetActive(false);
                    break;
                case "recharge":
                    this.ChallengeNode.SetActive(false);
                    this.ExchangeNode.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Set as mActivity.OnRefresh, this passes the refresh on to all three components, each of
        /// which raises the handler assigned above.
        /// </summary>
        protected override void Refresh()
        {
            base.Refresh();
            mActivity.Challenge.Refresh();
            mActivity.Exchange.Refresh();
            mActivity.Gift.Refresh();
        }

        protected override void OnClose()
        {
            base.OnClose();
            CancelAllInvoke();
            mToggles.OnToggled = null;
            // Setting null drops every handler on these components, not only this page's;
            // DialogChallengeConfirm removes its own on its close.
            mActivity.Challenge.OnRefresh = null;
            mActivity.Exchange.OnRefresh = null;
            mActivity.Gift.OnRefresh = null;
            mActivity.OnRefresh = null;
        }
    }
}
