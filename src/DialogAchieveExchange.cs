/*
 * Runs a modal dialog for choosing how many times to redeem an exchange reward, then asks the
 * server to grant that many. The opener passes `mParam` as a four-element object array: the reward
 * `Item`, the largest allowed count, the tab id and the task order. `ElementActivityChange` builds
 * exactly this array. `OnStart` unpacks it and shows the reward. The add and subtract buttons
 * change `mCurrNum`, wrapping between 1 and the maximum. OK sends the count, and only a successful
 * reply closes the dialog.
 */
using libx;
using ProtoBuf;
using ProtoMsg;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HotFix_Project.Activity
{
    [UiBind("Other/DialogAchieveExchange")]
    public class DialogAchieveExchange : WidgetHandler
    {
        [UiBind("确定 按钮")]
        private UIBtn mOk;
        [UiBind("取消 按钮")]
        private UIBtn mCancel;
        [UiBind("增加 按钮")]
        private UIBtn mAdd;
        [UiBind("减少 按钮")]
        private UIBtn mSubtract;
        [UiBind("描述 文本")]
        private UIText mDescription;
        [UiBind("数量 文本")]
        private UIText mNumber;
        [UiBind("商品 节点")]
        private GameObject mBindPoint;

        /// <summary>
        /// Count to redeem. It starts at 1 and is kept within 1..`mMaxNum` by the button handlers.
        /// </summary>
        private int mCurrNum = 1;
        private int mMaxNum;
        private uint mTabId;
        private uint mTabOrder;

        protected override void OnStart()
        {
            base.OnStart();

            // The casts unbox, so the sender must box an `int` at index 1 and `uint`s at indexes 2
            // and 3, or they throw.
            var objs = mParam as object[];
            var item = objs[0] as Item;
            mMaxNum = (int)objs[1];
            mTabId = (uint)objs[2];
            mTabOrder = (uint)objs[3];
            // Shows the reward in the bound node with a top-left pivot and anchor, pinned at that
            // corner.
            var unit = CreateListitem<UnitShowItem_02>(mBindPoint, null);
            var rect = unit.transform;
            rect.pivot = new Vector2(0, 1);
            rect.anchorMin = new Vector2(0, 1);
            rect.anchorMax = new Vector2(0, 1);
            rect.anchoredPosition = Vector2.zero;
            unit.Data = item;
            unit.AddShowInfo();

            mNumber.text = mCurrNum;
            mAdd.OnClick = OnAddButton;
            mSubtract.OnClick = OnSubtract;
            mCancel.OnClick = (UIBtn btn) => { Close(); };
            mOk.OnClick = OnOkButton;
            mDescription.gameObject.SetActive(false);
            OnRefreshButton();
        }

        /// <summary>
        /// Lets the device back key act as Cancel while Cancel is visible. Returning true marks the
        /// key as handled.
        /// </summary>
        protected override bool OnApplicationBack()
        {
            if(mCancel.gameObject.activeInHierarchy)
            {
                mCancel.OnClick?.Invoke(mCancel);
                return true;
            }
            return false;
        }

        private void OnOkButton(UIBtn obj)
        {
            // Sends the tab id and order that identify the task, plus the chosen count.
            var info = new Msg_GainSignTaskAward_CS()
            {
                uiId = mTabId,
                uiSeq = mTabOrder,
                uiCount = (uint)mCurrNum
            };
            GameNet.Main.Request(MsgModule.MsgModule_Activity, MsgModule_Activity.MsgId.un_msg_gain_sign_task_award, info, OnGainSignTaskAward);
        }

        private void OnGainSignTaskAward(ResultCode resultcode, byte[] data)
        {
            // On any failure code the dialog stays open and the count is kept, so the player can
            // try again.
            if (resultcode != ResultCode.RC_OK) return;

            Close();
        }

        private void OnAddButton(UIBtn obj)
        {
            // Wraps past the top, for example with a maximum of 3, pressing add at 3 gives 1.
            mCurrNum++;
            if (mCurrNum > mMaxNum)
            {
                mCurrNum = 1;
            }
            OnRefreshButton();
        }

        private void OnSubtract(UIBtn obj)
        {
            // Wraps past the bottom, for example with a maximum of 3, pressing subtract at 1 gives
            // 3.
            mCurrNum--;
            if (mCurrNum < 1)
            {
                mCurrNum = mMaxNum;
            }
            OnRefreshButton();
        }

        private void OnRefreshButton()
        {
            mNumber.text = mCurrNum;
            // The lower bound is applied last, so with `mMaxNum` at 0 the count becomes 0 and then
            // 1.
            mCurrNum = Math.Min(mMaxNum, mCurrNum);
            mCurrNum = Math.Max(mCurrNum, 1);
        }
    }
}
