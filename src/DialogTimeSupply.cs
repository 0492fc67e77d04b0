/*
 * Confirmation dialog: confirm runs the caller-supplied Action and then closes, cancel only
 * closes. Closing clears Action, so the callback is dropped once the dialog is gone.
 */
using System;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/TimeSupply/DialogTimeSupply")]
    public class DialogTimeSupply : BaseActivityWidget
    {
        [UiBind("确认按钮")]
        UIBtn Confirm;
        [UiBind("取消按钮")]
        UIBtn Cancel;
        [UiBind("提示文本")]
        UIText mTips;
        public Action Action;
        public string Tips
        {
            set { mTips.text = value; }
        }
        protected override void OnStart()
        {
            base.OnStart();
            Confirm.OnClick = (btn) =>
            {
                // Action may be null; confirm then just closes.
                Action?.Invoke();
                Close();
            };
            Cancel.OnClick = (btn) =>
            {
                Close();
            };
        }

        protected override void OnClose()
        {
            base.OnClose();
            Action = null;
        }
    }
}
