/*
 * Shows a read-only preview of first-recharge rewards in a fixed set of item slots, closed by a
 * confirm button. The slot items are made unselectable on start. `SetData` fills the slots in
 * order.
 */
using System;
using System.Collections.Generic;
using ProtoMsg;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/FirstRecharge/DialogFirstRechargeRewardPreview")]
    public class DialogFirstRechargeRewardPreview : WidgetHandler
    {
        [UiBind("选择道具 数组")] private UnitSelectItem[] SelectItems;
        [UiBind("确认 按钮")] private UIBtn BtnConfirm;

        protected override void OnStart()
        {
            BtnConfirm.OnClick = (btn) => Close();

            foreach (var selectItem in SelectItems)
            {
                selectItem.CanSelect = false;
            }
        }

        /// <summary>
        /// The back key behaves like Confirm and is always reported as handled.
        /// </summary>
        protected override bool OnApplicationBack()
        {
            BtnConfirm.OnClick?.Invoke(BtnConfirm);
            return true;
        }

        /// <summary>
        /// Each slot's `Index` is its position. Slots past the end of `items` are hidden, and items
        /// past the slot count are not shown.
        /// </summary>
        public void SetData(List<Item> items)
        {
            for (var i = 0; i < SelectItems.Length; i++)
            {
                SelectItems[i].Index = (uint)i;

                if (i < items.Count)
                    SelectItems[i].SetData(items[i]);
                else
                    SelectItems[i].SetShow(false);
            }
        }
    }
}
