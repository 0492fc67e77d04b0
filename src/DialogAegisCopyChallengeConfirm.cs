/*
 * Reuses the common PvE challenge confirm dialog for the Aegis activity: its auto-fight opens
 * DialogAegisCopy, and challenge and gift data come from ActivityAegisHome.
 */
namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Aegis/DialogAegisCopyChallengeConfirm")]
    public class DialogAegisCopyChallengeConfirm : DialogCommonPVECopyChallengeConfirm
    {
        protected override System.Type GetAutoFightType()
        {
            return typeof(DialogAegisCopy);
        }

        protected override ActivityChallengeCommon Challenge { get => (mActivity as ActivityAegisHome).Challenge; }

        protected override ActivityGiftCommon Gift { get => (mActivity as ActivityAegisHome).Gift; }

    }

}
