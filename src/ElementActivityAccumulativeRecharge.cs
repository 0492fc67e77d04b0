namespace HotFix_Project.Activity
{
    /// <summary>
    /// Accumulative-recharge task row (ApiName 22): an activity centre task row, claimed the same
    /// way, with a recharge button that leads to the mall.
    /// </summary>
    [UiBind("Other/Listitem/Notice/ElementActivityAccumulativeRecharge")]
    public class ElementActivityAccumulativeRecharge : ElementActivityCenter
    {
        [UiBind("充值 按钮")]
        protected UIBtn mRecharge;

        protected override void OnStart()
        {
            base.OnStart();
            mRecharge.OnClick = (o) => { FunLink.StateLink("MallRecharge"); };
        }
    }
}
