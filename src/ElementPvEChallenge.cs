/*
 * One row of the challenge list for a single level. InitData fills the first-pass reward, drop,
 * vigour cost, difficulty icon, art and recommended battle power from mData.Data, and wires a
 * direct challenge and an auto-fight button. param must be the ActivityPvE, which PageActivityPvE
 * passes to CreateElement. Auto-fight opens DialogChallengeConfirm with the activity and level,
 * and Refresh enables it only once the level has been passed.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/ActivityPvE/ElementPvEChallenge")]
    public class ElementPvEChallenge : BaseElementChallenge
    {
        [UiBind("通关状态文本")] UIText ChallengeStatus;
        [UiBind("关卡难度文本1")] UIText TxtDifficulty1;
        [UiBind("关卡难度文本2")] UIText TxtDifficulty2;
        [UiBind("关卡难度文本3")] UIText TxtDifficulty3;
        [UiBind("关卡难度文本4")] UIText TxtDifficulty4;
        [UiBind("困难等级图标1")] GameObject Difficulty1;
        [UiBind("困难等级图标2")] GameObject Difficulty2;
        [UiBind("困难等级图标3")] GameObject Difficulty3;
        [UiBind("困难等级图标4")] GameObject Difficulty4;
        [UiBind("自动战斗按钮")] UIBtn AutoFight;
        [UiBind("机体图")] UIImage GundamImg;
        [UiBind("首通文本")] UIText TxtFirstPass;
        [UiBind("战斗掉落文本")] UIText TxtFightDrop;
        [UiBind("消耗体力文本")] UIText TxtCostVigour;

        [UiBind("首通图标")] UIImage FirstPassIcon;
        [UiBind("首通奖励数量")] UIText TxtFirstPassCount;
        [UiBind("战斗掉落图标")] UIImage FightDropIcon;
        [UiBind("战斗掉落数量")] UIText TxtFightDropCount;
        [UiBind("消耗体力图标")] UIImage CostVigourIcon;
        [UiBind("消耗体力数量")] UIText TxtCostVigourCount;
        [UiBind("挑战按钮文本")] UIText TxtChallenge;
        [UiBind("自动挑战按钮文本")] UIText TxtAutoChallenge;
        private ActivityPvE mActivity;

        public override void InitData(BaseActivityFunctionData data, Action<int, Action, Action> action, object param = null) {
            base.InitData(data, action, param);
            // mActivity is null when param is not an ActivityPvE, and later lines in InitData and
            // the click handlers use it.
            mActivity = param as ActivityPvE;
            TxtDifficulty1.text = TEXT.Activity_Challenge_TxtDifficuty1;
            TxtDifficulty2.text = TEXT.Activity_Challenge_TxtDifficuty2;
            TxtDifficulty3.text = TEXT.Activity_Challenge_TxtDifficuty3;
            TxtDifficulty4.text = TEXT.Activity_Challenge_TxtDifficuty4;
            TxtFirstPass.text = TEXT.Activity_Challenge_FirstPass;
            TxtFightDrop.text = TEXT.Activity_Challenge_FightDrop;
            TxtCostVigour.text = TEXT.Activity_Challenge_CostVigure;
            TxtChallenge.text = TEXT.Activity_Challenge_BtnChallenge;
            TxtAutoChallenge.text = TEXT.Activity_Challenge_BtnAutoChallenge;

            // Reward strings are "propId#count": the first part is parsed as the prop ID for the
            // icon and tip, and the second is shown as text unchanged, e.g. "1001#5" shows prop
            // 1001 with "5".
            string[] arr1 = mData.Data.FristReward.Split('#');
            int propId1 = int.Parse(arr1[0]);
            FirstPassIcon.UISetProp(propId1);
            ActivityUtils.ShowItemTips(FirstPassIcon.gameObject, propId1, 0);
            TxtFirstPassCount.text = arr1[1];
            string[] arr2 = mData.Data.RewardShow.Split('#');
            int propId2 = int.Parse(arr2[0]);
            FightDropIcon.UISetProp(propId2);
            ActivityUtils.ShowItemTips(FightDropIcon.gameObject, propId2, 0);
            TxtFightDropCount.text = arr2[1];
            CostVigourIcon.UISetProp(mActivity.Challenge.VigourPropId);
            ActivityUtils.ShowItemTips(CostVigourIcon.gameObject, mActivity.Challenge.VigourPropId, 0);
            TxtCostVigourCount.text = mData.Data.Energy_Spend;
            // At most one difficulty icon is shown, the one whose Difficulty value equals Grade; a
            // Grade outside the four values shows none.
            Difficulty1.SetActive(mData.Data.Grade == (int)Difficulty.Easy);
            Difficulty2.SetActive(mData.Data.Grade == (int)Difficulty.Common);
            Difficulty3.SetActive(mData.Data.Grade == (int)Difficulty.Moderate);
            Difficulty4.SetActive(mData.Data.Grade == (int)Difficulty.Extremely);
            GundamImg.UISet(mData.Data.PictureShow, "");
            Battle.text = TEXT.Activity_Challenge_RecommonBattle + mData.Data.Battle;
            
            BtnChallenge.OnClick = btn => 
            {
                // The direct challenge passes false as the second argument, a count of 1 and no
                // callback, while the confirm dialog passes true and a closing callback.
                mActivity.Challenge.ChallengeLevel(mData.Data.Level, false, 1, false, null);
            };
            // objs is built once per InitData, and its order must match what
            // DialogChallengeConfirm.OnStart reads: activity at index 0, level at index 1.
            object[] objs = new object[] { mActivity, mData.Data.Level };
            AutoFight.OnClick = btn => 
            {
                GameUi.Instance.CreatePanel<DialogChallengeConfirm>(objs, true);
            };
        }

        public override void Refresh(object param = null) {
            base.Refresh(param);
            // Auto-fight requires a prior pass, while the plain challenge button is always
            // enabled.
            AutoFight.IsValid = mData.Passed;
            BtnChallenge.IsValid = true;
            ChallengeStatus.text = mData.Passed ? TEXT.Activity_Challenge_Passed : TEXT.Activity_Challenge_UnPassed;
        }
    }
}
