/*
 * Drives a first-recharge activity: ActivityFirstRecharge holds its purchase state, filled from
 * the server load message and from purchase pushes, and PageActivityFirstRecharge shows one list
 * item per purchase entry in a horizontal scroll view. The page opens on the first entry that is
 * not sold out. The previous and next buttons step an index, which is turned into the scroll
 * view's normalized position. Button visibility is recomputed on every update as well as after
 * each step.
 */
using ProtoMsg;
using UnityEngine;
using UnityEngine.UI;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    public class ActivityFirstRecharge : BaseActivity
    {
        public ActivityPurchaseCommon Purchase = new ActivityPurchaseCommon();
        public override void InitData()
        {
            base.InitData();
            this.EntryIcon = this.Data.EntryIcon;
            // Purchase has to be initialised with the module and activity ids here, before OnLoad
            // or a purchase push can feed it data.
            Purchase.Init(ModuleId, ActivityId);
        }

        internal override void OnLoad(byte[] oData, int activityId)
        {
            base.OnLoad(oData, activityId);
            // The load call can carry data for other activity ids; only a matching id is decoded
            // as a first-recharge message.
            if (activityId == this.ActivityId)
            {
                var msg = GameNet.Deserialize<ProtoMsg.MsgGameActivity_FirstRecharge>(oData);
                Purchase.OnLoadData(msg.vecPurchase);
            }
        }

        protected override void UpdatePruchase(byte[] data, int groupId = 0)
        {
            base.UpdatePruchase(data, groupId);
            Purchase.SetDataFromServerPush(data, groupId);            
        }

        public override int GetBonusCount()
        {
            return Purchase.GetBonusCount();
        }
    }

    [UiBind("Other/Activity/FirstRecharge/PageActivityAccumlativeCharge")]
    public class PageActivityFirstRecharge : BaseActivityWidget
    {
        [UiBind("上一个")]
        private GameObject mPre = null;
        [UiBind("下一个")]
        private GameObject mNext = null;

        [UiBind("充值列表")]
        public ScrollRect mScrollRect = null;

        private ActivityFirstRecharge mFirstRecharge;
        private int mCurrentIndex = 0;
        private int rewardNum;

        protected override void OnStart()
        {
            base.OnStart();
            mFirstRecharge = mParam as ActivityFirstRecharge;
            if (mFirstRecharge == null)
                return;
			mIsMainPage = true;

            ActivityUtils.UpdatePopup(
                (PopupType)mFirstRecharge.Data.Popup,
                mFirstRecharge.GetType(),
                mFirstRecharge.Data.Version);
            // rewardNum is captured once at start, so the stepping and button logic below work on
            // the entry count at open time.
            rewardNum = mFirstRecharge.Purchase.Datas.Count;
            UIExtension.UIOnClick(mClose, (btn) => { Close(); });

            for (int i = 0; i < mFirstRecharge.Purchase.Datas.Count; i++)
            {
                var data = mFirstRecharge.Purchase.Datas[i];
                // Reward rows are looked up by key i + 1, so the purchase entry at index 0 pairs
                // with table row 1, index 1 with row 2, and so on.
                var rechargeData = Hf_ActivityManager.Instance.Tables.PurchaseTables.mTableFirstRechargeReward.mData[i + 1];
                this.ILCreateListitem<UnitFirstRechargeItem>(mScrollRect.content.gameObject, new System.Tuple<ActivityPurchaseCommonData, TableActivityFirstRechargeReward.tData>(data, rechargeData));
            }

            //定位到第一个可以领取的奖励
            mCurrentIndex = mFirstRecharge.Purchase.Datas.FindIndex(data => !data.SoldOut);
            // FindIndex returns -1 when every entry is sold out, and the view then falls back to
            // the first entry.
            if (mCurrentIndex < 0)
            {
                mCurrentIndex = 0;
            }  
            SetScrollRect();
            RefreshPreNextButton();

            UIExtension.UIOnClick(mPre, (go) => PreReward());
            UIExtension.UIOnClick(mNext, (go) => NextReward());
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            RefreshPreNextButton();
        }

        public void PreReward()
        {
            // With one entry or none there is nothing to step through, so the index is left
            // unchanged.
            if (rewardNum - 1 > 0)
            {
                mCurrentIndex--;
                mCurrentIndex = mCurrentIndex < 0 ? 0 : mCurrentIndex;
                if (mCurrentIndex >= 0)
                {
                    SetScrollRect();
                    RefreshPreNextButton();
                }
            }
        }

        public void NextReward()
        {
            if (rewardNum - 1 > 0)
            {
                mCurrentIndex++;
                mCurrentIndex = mCurrentIndex > (rewardNum - 1) ? (rewardNum - 1) : mCurrentIndex;
                if (mCurrentIndex < rewardNum)
                {
                    SetScrollRect();
                    RefreshPreNextButton();
                }
            }
        }

        /// <summary>
        /// 设置ScrollRect的位置
        /// </summary>
        private void SetScrollRect()
        {
            // The index maps linearly onto 0..1. With 3 entries the step is 0.5, so index 1
            // scrolls to 0.5 and index 2 scrolls to 1. A single entry pins the position to 0 and
            // avoids a division by zero.
            mScrollRect.horizontalNormalizedPosition = rewardNum > 1 ? (1f / (rewardNum - 1)) * mCurrentIndex : 0f;
        }

        /// <summary>
        /// 刷新上一个和下一个按钮
        /// </summary>
        private void RefreshPreNextButton()
        {
            // Previous is shown only away from the first entry, and next only away from the last.
            mPre.SetActive(mCurrentIndex > 0 && rewardNum > 1);
            mNext.SetActive(mCurrentIndex < rewardNum - 1 && rewardNum > 1);
        }




    }
}
