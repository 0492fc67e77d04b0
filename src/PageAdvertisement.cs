/*
 * Shows one activity-centre advertisement image over a dark background. Tapping the image opens
 * the activity state for that activity and clears the advertisement queue. Tapping the background
 * or pressing back just closes the page. Closing either way asks the activity manager for the next
 * advertisement.
 */
using ProtoMsg;
using UnityEngine;
using UnityEngine.UI;
using View;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    [UiBind("Other/PageAdvertisement")]
    public class PageAdvertisement : WidgetHandler
    {
        [UiBind("黑底 节点")]
        private GameObject mBigBg = null;

        [UiBind("广告 图片")]
        private UIImage mImage = null;

        private ActivityCenterActivity mActivity;

        protected override void OnStart()
        {
            base.OnStart();
            UIExtension.UIOnClick(mImage.gameObject, (go) => { OnButtonClick(); });
            Get(mBigBg).OnClick = (btn) => { Close(); };
            InitData(mParam as ActivityCenterActivity);
        }

        protected override bool OnApplicationBack()
        {
            // Back goes through the background's click handler, so it closes the page and reports
            // the key as handled.
            Get(mBigBg).OnClick?.Invoke(null);
            return true;
        }

        private void OnButtonClick()
        {
            GameCore.Instance.PushState(eGameState.Activity, mActivity);
            // Clearing happens before Close, whose OnClose then calls NextAdvertisement.
            Hf_ActivityManager.Instance.ClearAdvertisement();
            Close();
        }

        private void InitData(ActivityCenterActivity activity)
        {
            mActivity = activity;
            mImage.gameObject.SetActive(true);
            UIExtension.UISet(mImage, activity.Data.Link, "AD");
        }

        protected override void OnClose()
        {
            if (Hf_ActivityManager.Instance != null)
            {
                Hf_ActivityManager.Instance.NextAdvertisement();
            }
        }
    }
}
