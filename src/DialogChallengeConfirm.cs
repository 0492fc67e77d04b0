using System;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// Setup for automatic fights on one stage: run once or MaxCount times and buy energy.
    /// Subclasses can swap the activity data and result dialog.
    /// </summary>
    [UiBind("Other/Activity/ActivityPvE/DialogChallengeConfirm")]
    public class DialogChallengeConfirm : BaseActivityWidget
    {
        [UiBind("当前行动力")] protected UIText Vigure;
        [UiBind("当前行动力图标")] protected UIImage VigureIcon;
        [UiBind("充能按钮")] protected UIBtn Recharge;
        [UiBind("消耗图标1")] protected UIImage CostImg1;
        [UiBind("消耗图标2")] protected UIImage CostImg2;
        [UiBind("消耗文本1")] protected UIText CostTxt1;
        [UiBind("消耗文本10")] protected UIText CostTxt10;
        [UiBind("充能文本")] protected UIText TxtRechare;
        [UiBind("充能价格")] protected UIText TxtPrice;
        [UiBind("充能消耗图标")] protected UIImage CostIcon;
        [UiBind("自动战斗文本1")] protected UIText TxtFight1;
        [UiBind("自动战斗文本2")] protected UIText TxtFight2;
        [UiBind("自动战斗一次按钮")] protected UIBtn FightOne;
        [UiBind("自动战斗十次按钮")] protected UIBtn FightTen;
        protected ActivityChallengeCommonData levelData = null;
        protected BaseActivity mActivity;
        protected override void OnStart() {
            base.OnStart();

            // mParam must be { activity, level }, as built by the stage row.
            object[] objs = mParam as object[];
            mActivity = objs[0] as BaseActivity;
            int level = (int)objs[1];
            VigureIcon.UISetProp(Challenge.VigourPropId);
            CostImg1.UISetProp(Challenge.VigourPropId);
            CostImg2.UISetProp(Challenge.VigourPropId);
            // Throws if no stage has this level, since levelData is used right away.
            levelData = Challenge.Datas.Find(val => val.Data.Level == level);
            CostTxt1.text = string.Format(TEXT.Activity_Challenge_Cost, levelData.Data.Energy_Spend);
            CostTxt10.text = string.Format(TEXT.Activity_Challenge_Cost, levelData.Data.Energy_Spend * MaxCount);
            TxtFight1.text = string.Format(TEXT.Activity_Challenge_AutoFight, 1);
            TxtFight2.text = string.Format(TEXT.Activity_Challenge_AutoFight, MaxCount);
            FightOne.OnClick = btn => 
            {
                // After the server agrees, this dialog closes and the result dialog opens with the
                // same params.
                Challenge.ChallengeLevel(level, true, 1, false, () => { this.Close(); GameUi.Instance.CreatePanel(GetAutoFightType(), objs, true); });
            };
            FightTen.OnClick = btn => 
            {
                Challenge.ChallengeLevel(level, true, MaxCount, false, () => { this.Close(); GameUi.Instance.CreatePanel(GetAutoFightType(), objs, true); });
            };
            if (Gift.Datas.Count > 0)
            {
                ActivityGiftCommonData gift = Gift.Datas[0];
                string[] arr = gift.Data.NewPrice.Split('#');
                
                CostIcon.UISetProp(int.Parse(arr[0]));
                // Added with += and never removed; runs once per OnStart.
                Recharge.OnClick += btn =>
                {
                    if (!gift.SoldOut)
                    {
                        Gift.BuyGift(Gift.GetChangePrice(gift), gift.Data.GoodsID, null, null);
                    }
                };
            }
            TxtRechare.text = TEXT.Activity_Challenge_Recharge;

            Challenge.OnRefresh += ChallengeRefresh;
            Gift.OnRefresh += GiftRefresh;
            Gift.Refresh();
            Challenge.Refresh();
        }

        private void GiftRefresh()
        {
            if (Gift.Datas.Count == 0) return;
            ActivityGiftCommonData gift = Gift.Datas[0];
            TxtPrice.text = Gift.GetChangePrice(gift);
            TxtPrice.gameObject.SetActive(!gift.SoldOut);
            CostIcon.gameObject.SetActive(!gift.SoldOut);
            TxtRechare.gameObject.SetActive(!gift.SoldOut);
            Recharge.gameObject.SetActive(!gift.SoldOut);
        }

        /// <summary>
        /// Under 20 energy it returns 10 regardless of cost; from 20 up it is energy divided by
        /// cost, capped at 10, e.g. 50/10 = 5 and 150/10 gives 10. A zero Energy_Spend throws at or
        /// above 20.
        /// </summary>
        protected virtual int MaxCount
        {
            get
            {
                if (Challenge.Vigour < 20)
                    return 10;
                else if (Challenge.Vigour < 100)
                    return Mathf.Min(Challenge.Vigour / levelData.Data.Energy_Spend, 10);
                else
                    return Mathf.Min(Challenge.Vigour / levelData.Data.Energy_Spend, 10);
            }
        }

        protected virtual Type GetAutoFightType()
        {
            return typeof(DialogActivityPvE);
        }

        /// <summary>
        /// Casts the activity to ActivityPvE; other activities need a subclass that overrides this.
        /// </summary>
        protected virtual ActivityChallengeCommon Challenge
        {
            get
            {
                return (mActivity as ActivityPvE).Challenge;
            }
        }

        protected virtual ActivityGiftCommon Gift
        {
            get
            {
                return (mActivity as ActivityPvE).Gift;
            }
        }

        private void ChallengeRefresh()
        {
            Vigure.text = Challenge.Vigour;
            // The ten-fight button turns off when integer division gives 0 runs.
            FightTen.IsValid = MaxCount > 0;
            TxtFight2.text = string.Format(TEXT.Activity_Challenge_AutoFight, MaxCount);
            CostTxt10.text = string.Format(TEXT.Activity_Challenge_Cost, levelData.Data.Energy_Spend * MaxCount);
        }

        /// <summary>
        /// Unsubscribes from shared callbacks, then enables the main page again so its OnEnable
        /// binds its handlers once more.
        /// </summary>
        protected override void OnClose() {
            base.OnClose();
            Gift.OnRefresh -= GiftRefresh;
            Challenge.OnRefresh -= ChallengeRefresh;
            var p = GameUi.Instance.GetPanel<PageActivityPvE>();
            if (p != null)
                p.Enable(true);
        }
    }
}
