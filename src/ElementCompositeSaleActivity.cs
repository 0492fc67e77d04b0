/*
 * Shows one discount task row of a composite activity: the discount row named by the task's first
 * condition gives the item and both prices. InitData binds the row to the task and fills it, and a
 * buy with ingots sends the task claim. A claim reply that matches this task marks it gained. The
 * task's OnRefresh then redraws the row until OnClose unhooks it.
 */
namespace HotFix_Project.Activity
{
    using HotFix_Project.Manager;
    using ProtoMsg;

    /// <summary>
    /// Composite activity discount row (ApiName 4): the discounted item from the discount table,
    /// bought once with ingots through the task claim.
    /// </summary>
    [UiBind("Other/Listitem/Notice/ElementCompositeSaleActivity")]
    public class ElementCompositeSaleActivity : ElementCommonActivity
    {
        [UiBind("原价 文本")]
        protected UIText mOldPrice;
        [UiBind("现价 文本")]
        protected UIText mPrice;

        /// <summary>
        /// Set by InitData; OnRefresh, OnButtonClick and the reply handler all read it, so InitData
        /// has to run before any of them.
        /// </summary>
        protected CompositeActivityTask mActivityTask;
        /// <summary>
        /// The discount row gives the prices shown and the item and price of the buy.
        /// </summary>
        protected TableCompositeActivityDiscount.tData mDiscount;

        protected override void OnClose()
        {
            base.OnClose();
            // Unhooks from the task, so the task no longer calls back into a closed row; InitData
            // may not have run yet, hence the null check.
            if (mActivityTask != null)
            {
                mActivityTask.OnRefresh -= OnRefresh;
            }
        }

        public void InitData(CompositeActivityTask task, TimePhase phase)
        {
            mTimePhase = phase;
            mActivityTask = task;
            // Subscribed before the early return below, so the task can redraw the row even when
            // the discount lookup fails.
            mActivityTask.OnRefresh += OnRefresh;
            // Condition0 is the discount id; the description fills in from the same row.
            mDiscount = Hf_ActivityManager.Instance.GetCompositeActivityDiscount(task.Data.Condition0);
            var apiInfo = Hf_ActivityManager.Instance.GetCompositeActivityApiText(task.Data.ApiName);
            // When either row is missing, the error is logged and the row keeps no texts, prices
            // or state.
            if (mDiscount == null || apiInfo == null)
            {
                DebugUtils.LogError("Not find CompositeActivityDiscount : " + task.Data.Condition0);
                return;
            }
            // Each api condition text that is null or empty is passed on as it is; any other is
            // looked up in TEXT first.
            InitUi(task.Data.ApiName,
                        task.Data.Condition0,
                        task.Data.Condition1,
                        task.Data.Condition2,
                        task.Data.Condition3,
                        task.Data.Condition4,
                        TEXT.Get(task.Data.ActivityText),
                        task.Data.ActivityTextType,
                        string.IsNullOrEmpty(apiInfo.Condition0) ? apiInfo.Condition0 : TEXT.Get(apiInfo.Condition0),
                        string.IsNullOrEmpty(apiInfo.Condition1) ? apiInfo.Condition1 : TEXT.Get(apiInfo.Condition1),
                        string.IsNullOrEmpty(apiInfo.Condition2) ? apiInfo.Condition2 : TEXT.Get(apiInfo.Condition2),
                        string.IsNullOrEmpty(apiInfo.Condition3) ? apiInfo.Condition3 : TEXT.Get(apiInfo.Condition3),
                        string.IsNullOrEmpty(apiInfo.Condition4) ? apiInfo.Condition4 : TEXT.Get(apiInfo.Condition4),
                        task.Data.Reward0,
                        task.Data.Reward1,
                        task.Data.Reward2,
                        task.Data.Reward3,
                        task.Data.RewardNum0,
                        task.Data.RewardNum1,
                        task.Data.RewardNum2,
                        task.Data.RewardNum3
                        );
            mOldPrice.text = mDiscount.Price;
            mPrice.text = mDiscount.PresentPrice;
            // Sets the first state once the texts are filled, without waiting for a task change.
            OnRefresh();
        }

        /// <summary>
        /// A sale has nothing to complete: it can be bought until gained while the tab is
        /// performable.
        /// </summary>
        private void OnRefresh()
        {
            RefreshUi(mActivityTask.Count, true, mActivityTask.IsGained, true);
        }

        protected override void OnButtonClick()
        {
            // The claim request is sent only from the callback handed to Buy, together with the
            // ingot price and the item with its count.
            ActivityUtils.Buy((int)AwardType.Ingot, mDiscount.PresentPrice,
                new Item { uiId = (uint)mDiscount.ItemID, uiCount = (uint)mDiscount.ItemNum }, () =>
            {
                // These four fields identify the task, and the reply handler compares the same
                // four.
                var info = new Msg_GainActvityTask_CS
                {
                    uiId = (uint)mActivityTask.ActivityId,
                    uiDay = (uint)mActivityTask.Day,
                    uiTable = (uint)mActivityTask.TabId,
                    uiSeq = (uint)mActivityTask.OrderId
                };
                GameNet.Main.Request(MsgModule.MsgModule_Activity, MsgModule_Activity.MsgId.un_msg_gain_activity_task, info, OnGainActivityTask);
            });
        }

        private void OnGainActivityTask(ResultCode resultcode, byte[] data)
        {
            // A failed claim is only logged, so the task stays not gained and can be bought again.
            if (resultcode != ResultCode.RC_OK)
            {
                DebugUtils.Log(resultcode);
                return;
            }
            var msg = GameNet.Deserialize<Msg_GainActvityTask_SC>(data);
            // Another row's claim can reply too, so only a reply for this task marks it bought.
            if (mActivityTask.ActivityId == msg.uiId && mActivityTask.Day == msg.uiDay &&
                mActivityTask.TabId == msg.uiTable && mActivityTask.OrderId == msg.uiSeq)
            {
                // Marks the task gained, so the row's next RefreshUi gets IsGained as true.
                mActivityTask.IsGained = true;
                mActivityTask.Refresh();
            }
        }
    }
}
