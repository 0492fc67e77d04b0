/*
 * Seed activity page that lists accumulation missions, with a pass button and a bonus badge for
 * the pass. OnStart builds one element per sorted mission and subscribes to mission and
 * pass-progress refreshes. OnClose unsubscribes and shows PageSeedHome. The mission, purchase and
 * progress sources are virtual properties that by default read from an ActivitySeedHome, so a
 * subclass can point this page at another activity.
 */
using BrimeTor.EUI;
using ProtoMsg;
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/Seed/PageSeedAccumulation")]
    public class PageSeedAccumulation : BaseActivityWidget
    {
        [UiBind("规则")]
        protected GameObject Rule;
        [UiBind("签到挂点")]
        protected GameObject SignNode;
        [UiBind("通行证")]
        protected UIBtn mPassBtn;
        [UiBind("通行证提示")]
        protected GameObject mPassTipNode;
        UnitBonusTips mPassTip;
        
        protected BaseActivity mActivity;
        
        protected override void OnStart()
        {
            base.OnStart();

            this.mActivity = mParam as BaseActivity;
            if (this.mActivity == null)
                return;
            
            this.Rule.UIOnClick(btn => this.ShowActivityRule(this.RuleStr));

            this.CreateSignElement();
            AddRefresh();
            mPassBtn.OnClick = GoPass;
            this.UpdatePassTips();
            // The same handler is added to both pass trackers, so a refresh of either one
            // recomputes the combined badge.
            PassProgress1.OnRefresh += this.UpdatePassTips;
            PassProgress2.OnRefresh += this.UpdatePassTips;
        }

        /// <summary>
        /// Virtual so that a subclass can subscribe to a different refresh source.
        /// </summary>
        protected virtual void AddRefresh()
        {
            this.Mission.OnRefresh += this.RefreshMission;
        }

        void UpdatePassTips()
        {
            // The pass badge appears only once the first purchase entry has a non-zero gained
            // count. The badge is created on first use and then shows the sum of both pass
            // trackers' bonus counts.
            if (Purchase.Datas[0].GainedCount == 0) return;
            if (mPassTip == null)
                mPassTip =this.CreateListitem<UnitBonusTips>(mPassTipNode);
           mPassTip.SetCount(PassProgress1.GetBonusCount() + PassProgress2.GetBonusCount());
        }
        
        /// <summary>
        /// These defaults cast mActivity to ActivitySeedHome, so a subclass with another activity
        /// type must override them.
        /// </summary>
        protected virtual ActivityPurchaseCommon Purchase => (this.mActivity as ActivitySeedHome).Purchase;
        protected virtual ActivityProgressGiftCommon PassProgress1 => (this.mActivity as ActivitySeedHome).PassProgress1;
        protected virtual ActivityProgressGiftCommon PassProgress2 => (this.mActivity as ActivitySeedHome).PassProgress2;
        
        private void RefreshMission()
        {
            this.Mission.Sort();
            int index = 0;
            // The list is sorted again, and then the elements are rebound in order to Datas by a
            // running index. Each element takes the next entry, so Datas must have at least as
            // many entries as there are elements.
            this.Elements.ForEach(item=> { item.InitData(this.Mission.Datas[index++], this.Mission.Gained);});
        }
        
        protected virtual string RuleStr => TEXT.Get(this.Mission.MainData.Des);
        
        protected virtual ActivityMissionCommon Mission => (this.mActivity as  ActivitySeedHome).GiftMission;


        protected virtual void CreateSignElement()
        {
            this.Mission.Sort();
            this.CreateElement<UnitSeedAccumulationElement, ActivityMissionCommonData>(this.SignNode, this.Mission.Datas, this.Mission.Gained);
        }

        protected virtual void GoPass(UIBtn btn)
        {
            ActivityUtils.HidePanel(this);
            GameUi.Instance.CreatePanel<PageSeedPass>(this.mActivity, true);
        }
    
        protected override void OnClose()
        {
            base.OnClose();
            this.Mission.OnRefresh -= this.RefreshMission;
            PassProgress1.OnRefresh -= this.UpdatePassTips;
            PassProgress2.OnRefresh -= this.UpdatePassTips;
            // Closing returns to PageSeedHome through GoBack. GoPass instead hides this page and
            // opens PageSeedPass with the same activity.
            GoBack();
        }

        protected virtual void GoBack()
        {
            ActivityUtils.ShowPanel<PageSeedHome>();
        }
    }
}
