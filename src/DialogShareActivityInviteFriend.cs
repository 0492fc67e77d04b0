/*
 * Share dialog for the invite-friend activity: it shows the player's invite code with a banner and
 * a caption, each picked at random from the FriendShare table row, and reports a finished share to
 * the server. It reads FriendInviteInfo and FriendShare from the activity passed as the page
 * parameter, so both must be set before the dialog opens.
 */
using UnityEngine;
using UnityEngine.UI;
using HotFix_Project.Manager;
using ProtoTable;

namespace HotFix_Project.Activity
{
    public class DialogShareActivityInviteFriend : PageShareEnd
    {
        [UiBind("分享示意图 图标")]
        private UIImage mShareImg;
        [UiBind("分享文本 图标")]
        private UIImage mShareTxt;
        [UiBind("邀请码 文本")]
        private UIText mInviteCodeTxt;

        private ActivityInviteFriendHome mActivity;

        protected override void OnStart()
        {
            base.OnStart();
            mActivity = (ActivityInviteFriendHome)mParam;
            mInviteCodeTxt.text = mActivity.FriendInviteInfo.strShareCode;
            var strs = mActivity.FriendShare.ShareBanner.Split('|');
            // Random.Range with int bounds excludes the upper bound, so "a|b|c" gives an index
            // from 0 to 2.
            var random = Random.Range(0, strs.Length);
            mShareImg.UISet(strs[random], "LoadingPic");
            strs = mActivity.FriendShare.ShareText.Split('|');
            random = Random.Range(0, strs.Length);
            mShareTxt.UISet(strs[random], "AD/Update/PageFriendInvite");
        }

        protected override void NotifyShareAction()
        {
            base.NotifyShareAction();
            // Tells the server that a share happened; the reply callback does nothing.
            ActivityUtils.Request(new ProtoMsg.MsgGame_Share_FriendShare_CS(), 50, mActivity.ModuleId, mActivity.ActivityId, 0, () => { }, null);
        }
    }
}
