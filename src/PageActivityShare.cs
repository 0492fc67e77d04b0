/*
 * Shows a share preview built from a background image and an optional invitation code, and lets
 * the player save it locally or share it to Facebook. Both share buttons render the preview area
 * through a camera into a texture, which is made once and then reused. The server is notified only
 * after a Facebook share.
 */
using UnityEngine;
using ProtoMsg;
using System;

namespace HotFix_Project.Activity
{
    [UiBind("Other/PageActivityShare")]
    public class PageActivityShare : WidgetHandler
    {
        [UiBind] UIBtn BtnClose;

        [UiBind] RectTransform TfPreview;
        [UiBind] UIBtn BtnShare_Facebook;
        [UiBind] UIBtn BtnShare_SaveLocal;
        [UiBind]  Camera ShotCamera;
        [UiBind] UIImage ShareImage;
        [UiBind("邀请码")] UIText InviteCode;

        [UiBind ("二维码")]GameObject QRCode;
        [UiBind("Logo")]GameObject Logo;

        ProtoMsg.Msg_ShareGlory_CS ShareNotification =new ProtoMsg.Msg_ShareGlory_CS
            {
            eType = EGloryType.EGLORYTYPE_FACEBOOK,
            eShareType = EShareType.ESHARETYPE_LINKURL
            };
        public Action OnCloseCallback;

        Texture2D TexScreenShot;

        string mBGurl;

        string mInvitationCode;
        protected override void OnStart()
        {
            // mParam is a comma-separated string: the first part is the background image URL, and
            // an optional second part is the invitation code.
            string parms = mParam as string;
            string[] param = parms.Split(',');
            mBGurl = param[0];
 
            InviteCode.gameObject.SetActive(false);

            // When an invitation code is present, the code text is shown and the QR code and logo
            // are hidden.
            if (param.Length>1)
            {
                mInvitationCode = param[1];
                InviteCode.gameObject.SetActive(true);
                InviteCode.text = string.Format("{0}{1}",TEXT.Activity_Friendinvitation_Share,mInvitationCode);
                QRCode.SetActive(false);
                Logo.SetActive(false);

            }

            UIExtension.UISet(ShareImage, mBGurl, "AD");
         
            BtnClose.OnClick = OnCloseClick;
            BtnShare_SaveLocal.OnClick = OnSaveLocalClick;
            BtnShare_Facebook.OnClick = OnShareFacebookClick;
        }

        void OnCloseClick(UIBtn btn)
        {
            if (OnCloseCallback != null) OnCloseCallback();
            Close();
        }

        /// <summary>
        /// 保存到本地
        /// </summary>
        /// <param name="btn"></param>
        void OnSaveLocalClick(UIBtn btn)
        {
            GenerateShareShot();

            UIExtension.ShareScreenShot(TexScreenShot, EShareChannel.ESHARECHANNEL_SAVELOCAL);
        }

        /// <summary>
        /// 分享到Facebook
        /// </summary>
        /// <param name="btn"></param>
        void OnShareFacebookClick(UIBtn btn)
        {
            GenerateShareShot();
            UIExtension.ShareScreenShot(TexScreenShot, EShareChannel.ESHARECHANNEL_FACEBOOK, NotifyShareAction);
        }

        /// <summary>
        /// 生成截屏
        /// </summary>
        void GenerateShareShot()
        {
            // The texture is captured on first use only, so later saves and shares reuse the same
            // image.
            if (TexScreenShot == null) TexScreenShot = UIExtension.GetScreenShot(TfPreview, ShotCamera);
        }

        /// <summary>
        /// 通知服务器分享成功
        /// </summary>
        void NotifyShareAction()
        {
            // The type is reset on each call because the message object is a reused field; a
            // non-empty invitation code switches it to the invitation type.
            ShareNotification.eType = EGloryType.EGLORYTYPE_FACEBOOK;
            if (!string.IsNullOrEmpty(mInvitationCode))
            {
                ShareNotification.eType = EGloryType.InvitationCode;
            }

            GameNet.Main.Request(MsgModule.MsgModuleActivity, MsgModule_Develop.MsgId.EMsgId_Share_Info_CS, ShareNotification, OnShareNotificationResp, true);
        }

        void OnShareNotificationResp(ResultCode result, byte[] data)
        {
        }

        /// <summary>
        /// The back key acts like the close button while that button is visible, and is left
        /// unhandled otherwise.
        /// </summary>
        protected override bool OnApplicationBack()
        {
            if (BtnClose.gameObject.activeInHierarchy)
            {
                if (BtnClose.OnClick != null)
                {
                    BtnClose.OnClick(BtnClose);
                }
                return true;
            }
            return false;
        }
    }
}
