/*
 * Remembers one activity, chosen by a jump id through GetILRuntimeSupply, in a lazily created
 * private instance. DoILRuntimeJump and PushState later act on that stored activity, and both do
 * nothing while it is null.
 */
using HotFix_Project.Manager;
using UnityEngine;

namespace HotFix_Project.PageSupplyExpansion
{
    public class PageSupplyExpansion
    {
        private static PageSupplyExpansion mInstance;
        
        private Activity.ActivityCenterActivity mSupplyJump = null;
        private PageSupplyExpansion()
        {

        }

        private static PageSupplyExpansion Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new PageSupplyExpansion();
                }
                return mInstance;
            }
        }
        public static void GetILRuntimeSupply(int jump)
        {
            DebugUtils.Log("GetILRuntimeSupply: "+jump);
            // Overwrites any earlier choice with whatever GetActivity returns for this jump id.
            Instance.mSupplyJump = Hf_ActivityManager.Instance.GetActivity(jump);
        }

        public static void DoILRuntimeJump()
        {
            if (Instance.mSupplyJump == null) return;
            // A LimitTimeSupply jump type runs the limited-time supply on the PageSupply panel;
            // any other jump type runs the regular supply.
            if (Instance.mSupplyJump.Data.JumpType == (int)Hf_ActivityManager.JumpType.LimitTimeSupply)
            {
                var sup = GameUi.Instance.GetPanel<PageSupply>();
                sup.ILRuntimeDoLimitTimeSupply();
            }
            else
            {
                var sup = GameUi.Instance.GetPanel<PageSupply>();
                sup.ILRuntimeDoSupply();
            }
        }
        public static void PushState()
        {
            if (Instance.mSupplyJump != null)
            {
                // Pushes the PageSupply game state with the stored activity as its parameter.
                GameCore.Instance.PushState(eGameState.PageSupply, Instance.mSupplyJump);
            }
        }

        private static void CheckGundamBox()
        {
            // The treasure-box dialog opens on the top canvas only when SupplyBox holds at least
            // one entry.
            if (SupplyManager.Instance.SupplyBox.Count > 0)
                GameUi.Instance.CreatePanel<DialogSupplyTreasureBox>(null, true);
        }
    }
}
