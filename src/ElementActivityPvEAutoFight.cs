/*
 * Shows one auto-fight run as a row. The caption is the run number formatted with
 * TEXT.Activity_Challenge_Times, and each reward becomes an ItemPvEAutoFight under Content, with
 * its uiID and uiCount converted to int.
 */
using ProtoMsg;
using System.Collections.Generic;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/ActivityPvE/ElementActivityPvEAutoFight")]
    public class ElementActivityPvEAutoFight : BaseElement
    {
        [UiBind("第几次挑战文本")]
        protected UIText ChallengeTimesTxt;

        [UiBind("挂点")]
        protected UnityEngine.GameObject Content;

        public void InitData(int times, List<MsgGame_Reward> items)
        {
            ChallengeTimesTxt.text = string.Format(TEXT.Activity_Challenge_Times, times);
            CreateItems(items);
        }

        protected virtual void CreateItems(List<MsgGame_Reward> items)
        {
            items.ForEach(val => { var item = CreateListitem<ItemPvEAutoFight>(Content); item.InitData((int)val.uiID, (int)val.uiCount); });
        }
    }
}
