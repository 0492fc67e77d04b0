/*
 * Gift-bag page for a time-limited activity that shows its Purchase entries and Gift entries one
 * at a time. Both lists are addressed by one combined index: purchases come first, then gifts. The
 * Index setter selects an entry and fills the reward tiles, price, box image and selection dot,
 * then updates the limit display. Buying goes to Purchase.Buy or Gift.BuyGift depending on the
 * selected kind. Refresh callbacks hooked in OnStart and cleared in OnClose re-read the bought
 * count, and limit, curbuy and mReset carry the selected entry's limit state between these steps.
 */
using System;
using System.Collections.Generic;
using ProtoMsg;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using HotFix_Project.Manager;


namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/TimeGiftBag/PageTimeGiftBag")]
    public class PageTimeGiftBag : BaseActivityWidget
    {
        [UiBind("活动时间")]
        UIText Time;
        [UiBind("道具列表")]
        ItemPvEAutoFight[] mItems;
        [UiBind("切换道具容器")]
        GameObject mChangeContainer;
        [UiBind("选中点")]
        UnitTimeGiftPoint mChooseMark;
        [UiBind("宝箱图标")]
        UIImage mBoxImg;
        [UiBind("购买按钮")]
        UIBtn mBuyBtn;
        [UiBind("左侧按钮")]
        UIBtn mLeftBtn;
        [UiBind("右侧按钮")]
        UIBtn mRightBtn;
        [UiBind("价格节点")]
        GameObject mPriceNode;
        [UiBind("货币图标")]
        UIImage mPriceImg;
        [UiBind("货币数量")]
        UIText mPriceCount;
        [UiBind("售罄节点")]
        GameObject mSellOutNode;
        [UiBind("限购文本节点")]
        UIText mLimitTipNode;
        [UiBind("限购文本")]
        UIText mLimitTxt;
        ActivityTimeGiftBag mActivity;

        List<UnitTimeGiftPoint> mPoints = new List<UnitTimeGiftPoint>();
        /// <summary>
        /// Total entries in the combined list: purchases plus gifts.
        /// </summary>
        int mCount = 0;
        /// <summary>
        /// Below Purchase.Datas.Count this indexes a purchase; at or above it, a gift.
        /// </summary>
        int mCurIndex = 0;
        /// <summary>
        /// Price icon size from the prefab. It is restored for gift prices because purchase prices
        /// resize the icon to native size.
        /// </summary>
        Vector2 originSize = Vector2.zero;

        /// <summary>
        /// Dot highlighted last, kept so its highlight can be cleared when the index changes.
        /// </summary>
        UnitTimeGiftPoint mPrePoint;
        /// <summary>
        /// At most one of mCurPurchase and mCurGift is non-null, set by the Index setter.
        /// </summary>
        ActivityPurchaseCommonData mCurPurchase = null;
        ActivityGiftCommonData mCurGift = null;

        protected override void OnStart()
        {
            base.OnStart();
            mIsMainPage = true;
            mActivity = mParam as ActivityTimeGiftBag;
            // Without an ActivityTimeGiftBag parameter the page stays unpopulated and no callbacks
            // are hooked.
            if (mActivity == null) return;
            Time.text = ActivityUtils.GetActivityTime(mActivity.Time.strDate, mActivity.Time.strTime, (int)mActivity.Time.uiDay);
            ActivityUtils.UpdatePopup((PopupType)mActivity.Data.Popup, mActivity.GetType(), mActivity.Data.Version);
            originSize = (mPriceImg.transform as RectTransform).sizeDelta;
            // The bound tiles seed mAllItems; more tiles are cloned later when an entry has more
            // rewards.
            mAllItems.AddRange(mItems);

            InitGiftList();

            mBuyBtn.OnClick = BuyItem;

            // These are assigned rather than added, so they replace any earlier refresh handler on
            // the helpers.
            mActivity.Purchase.OnRefresh = RefreshPurchase;
            mActivity.Gift.OnRefresh = RefreshGift;
        }

        void BuyItem(UIBtn btn)
        {
            // A limit of 0 means unlimited; otherwise a buy is sent only while fewer than limit
            // have been bought.
            if((limit == 0 || curbuy < limit))
            {
                if (mCurPurchase != null)
                {
                    mActivity.Purchase.Buy(mCurPurchase.Data.RechargeID);
                }
                else if (mCurGift != null)
                {
                    mActivity.Gift.BuyGift(mCurGift.Data.GoodsID);
                }
            }
        }

        void RefreshPurchase()
        {
            // Bought counts are re-read only when a limit exists, since UpdateLimit shows no count
            // for unlimited entries.
            if(mCurPurchase != null && limit > 0)
            {
                curbuy = (int)mCurPurchase.GainedCount;
                UpdateLimit();
            }
        }

        void RefreshGift()
        {
            if (mCurGift != null && limit > 0)
            {
                curbuy = (int)mCurGift.GainedCount;
                UpdateLimit();
            }
        }

        void InitGiftList()
        {
            mCount = mActivity.Purchase.Datas.Count + mActivity.Gift.Datas.Count;
            mLeftBtn.gameObject.SetActive(false);
            // The first entry starts selected, so only the right arrow can apply, and only with
            // two or more entries.
            mRightBtn.gameObject.SetActive(mCount > 1);

            // The Index setter ignores values out of range, so the arrows can't move past either
            // end.
            mLeftBtn.OnClick = go => Index = mCurIndex - 1;
            mRightBtn.OnClick = go => Index = mCurIndex + 1;

            // One dot per entry: the bound mark plus mCount - 1 clones in the container.
            mPoints.Add(mChooseMark);
            if(mCount > 1)
            {
                for(int i = 1; i < mCount; ++i) mPoints.Add(CloneListitem(mChooseMark, mChangeContainer));
            }

            // With no entries this is ignored and the page stays empty.
            Index = 0;
        }

        int Index
        {
            set
            {
                if (value < 0 || value >= mCount) return;
                mCurIndex = value;
                mLeftBtn.gameObject.SetActive(mCurIndex > 0);
                mRightBtn.gameObject.SetActive(mCurIndex < mCount - 1);
                string weaponReward = "";
                string itemReward = "";
                int itemCount = 0;
                mCurPurchase = null;
                mCurGift = null;
                // Example: with 2 purchases and 3 gifts, index 1 is purchase 1 and index 3 is gift
                // 1.
                if (mCurIndex < mActivity.Purchase.Datas.Count)
                {
                    mCurPurchase = mActivity.Purchase.Datas[mCurIndex];
                    weaponReward = mCurPurchase.Data.Reward;
                    itemReward = mCurPurchase.Data.RewardBG;
                    limit = mCurPurchase.Data.Limit;
                    mReset = mCurPurchase.Data.Reset;
                    curbuy = (int)mCurPurchase.GainedCount;

                    // A positive RechargeID adds the recharge amount without bonus as an extra
                    // first tile; only purchases set itemCount and itemReward.
                    if (mCurPurchase.Data.RechargeID > 0)
                        itemCount = TableManager.GetRechargeData(mCurPurchase.Data.RechargeID).AmountWithoutGift;
                    // NewPrice must parse as an int here; a non-numeric value throws a
                    // FormatException.
                    mPriceCount.text = Utils.GetCurrency(int.Parse(mCurPurchase.Data.NewPrice));
                    mPriceImg.UISetCurrency();
                    mPriceImg.SetNativeSize();
                }
                else
                {
                    mCurGift = mActivity.Gift.Datas[mCurIndex - mActivity.Purchase.Datas.Count];
                    weaponReward = mCurGift.Data.Reward;
                    limit = mCurGift.Data.Limit;
                    mReset = mCurGift.Data.Reset;
                    curbuy = (int)mCurGift.GainedCount;
                    // A gift's price is a reward string; only its first reward's count and small
                    // icon are shown.
                    var item = Utils.GetReward(mCurGift.Data.NewPrice)[0];
                    mPriceCount.text = item.uiCount.ToString();
                    var itemData = TableManager.GetPropDataInfo((int)item.uiId);
                    mPriceImg.UISet(itemData.SIcon, "Props");
                    (mPriceImg.transform as RectTransform).sizeDelta = originSize;
                }

                // Reward is a '|'-separated list of id#count pairs; an empty string still splits
                // into one element.
                var weapons = weaponReward.Split('|');
                // Example: itemCount 300 and rewards "a#1|b#2" need 3 tiles.
                int len = (itemCount > 0 ? 1 : 0) + weapons.Length;
                // The loop covers the larger of existing and needed tiles, so surplus tiles are
                // hidden and missing ones are cloned.
                int size = Mathf.Max(mAllItems.Count, len);
                for (int i = 0; i < size; ++i)
                {
                    if (i < len)
                    {
                        if (i == 0 && itemCount > 0)
                        {
                            mAllItems[0].InitData(2, itemCount);
                            mAllItems[0].SetShow(true);
                        }
                        else
                        {
                            // The reward index is shifted back by one when tile 0 holds the
                            // recharge amount.
                            var info = ActivityUtils.Split(weapons[i - (itemCount > 0 ? 1 : 0)], '#');
                            // Type 2 entries are merged into tile 0 with the recharge amount, e.g.
                            // 300 + 50 shows 350, and their own tile, if there is one, is hidden.
                            if (info[0] == 2 && itemCount > 0)
                            {
                                mAllItems[0].InitData(2, itemCount + info[1]);
                                if (i < mAllItems.Count) mAllItems[i].SetShow(false);
                            }
                            else
                            {
                                if (i < mAllItems.Count)
                                {
                                    mAllItems[i].InitData(info[0], info[1]);
                                    mAllItems[i].SetShow(true);
                                }
                                else
                                {
                                    // The clone goes into tile 0's parent and is added to
                                    // mAllItems, so it is reused for later entries.
                                    var item = CloneListitem(mAllItems[0], mAllItems[0].transform.parent.gameObject);
                                    item.InitData(info[0], info[1]);
                                    mAllItems.Add(item);
                                }
                            }
                        }
                    }
                    else mAllItems[i].SetShow(false);
                }
                // Moves the highlight from the previous dot to this index's dot.
                if (mPrePoint != null) mPrePoint.Choose = false;
                mPrePoint = mPoints[mCurIndex];
                mPrePoint.Choose = true;
                mBoxImg.UISet(itemReward, "");
                // Refreshes the limit display for the values just read from the selected entry.
                UpdateLimit();
            }
        }

        void UpdateLimit()
        {
            if (limit > 0)
            {
                mLimitTipNode.gameObject.SetActive(true);
                // mReset picks the daily-limit wording over the plain limit wording.
                mLimitTipNode.text = mReset ? TEXT.MALL_LIMIT_BUY_DAY : TEXT.Activity_LimitBuy;
                mLimitTxt.text = $"{curbuy}/{limit}";
                // The price and sold-out nodes are exclusive: sold out once curbuy reaches limit,
                // e.g. 3/3.
                mPriceNode.SetActive(curbuy < limit);
                mSellOutNode.SetActive(curbuy >= limit);
            }
            else
            {
                mLimitTipNode.gameObject.SetActive(false);
                mPriceNode.SetActive(true);
                mSellOutNode.SetActive(false);
            }
        }


        protected override void OnClose()
        {
            base.OnClose();
            // Detaches the callbacks so later helper refreshes don't touch this page's widgets.
            mActivity.Purchase.OnRefresh = null;
            mActivity.Gift.OnRefresh = null;
        }


        /// <summary>
        /// These fields are shared by the Index setter, BuyItem, both refresh callbacks and
        /// UpdateLimit.
        /// </summary>
        List<ItemPvEAutoFight> mAllItems = new List<ItemPvEAutoFight>();
        int limit = 0;
        int curbuy = 0;
        bool mReset = false;
    }


    /// <summary>
    /// Selection dot; one instance per entry, toggled through Choose.
    /// </summary>
    public class UnitTimeGiftPoint : ListitemHandler
    {
        [UiBind("选中")]
        GameObject mChoose;
        public bool Choose
        {
            set { mChoose.SetActive(value); }
        }
    }
}
