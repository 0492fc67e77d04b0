/*
 * Runs a PvE level's auto-fight from a dialog and plays the rewards of each run back as a list.
 * OnStart reads an object[] parameter holding the activity and the level number, then fills the
 * cost labels and wires the recharge, single-run and multi-run buttons. Each challenge request is
 * given RefreshChallengedRewards as its callback, which starts a coroutine that rebuilds the
 * reward rows one at a time. The isLoading flag, shared with the button handlers, blocks new runs
 * while rows are still appearing. Handlers subscribed to Challenge and Gift in OnStart are removed
 * in OnClose, which also re-enables PageActivityPvE.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace HotFix_Project.Activity
{
    [UiBind("Other/Activity/ActivityPvE/DialogActivityPvE")]
    public class DialogActivityPvE : BaseActivityWidget
    {
        /// <summary>
        /// Holds the reward rows made by the current playback so the next playback can close them
        /// before building new ones.
        /// </summary>
        private List<ElementActivityPvEAutoFight> RewardList = new List<ElementActivityPvEAutoFight>();

        [UiBind("当前行动力")]
        protected UIText Vigour;

        [UiBind("当前行动力图标")]
        protected UIImage VigourIcon;


        [UiBind("充能按钮")]
        protected UIBtn Recharge;

        [UiBind("消耗图标1")]
        protected UIImage CostImg1;


        [UiBind("消耗图标2")]
        protected UIImage CostImg2;

        [UiBind("消耗文本1")]
        protected UIText CostTxt1;

        [UiBind("消耗文本10")]
        protected UIText CostTxt10;

        [UiBind("自动战斗文本1")]
        protected UIText TxtFight1;

        [UiBind("自动战斗文本2")]
        protected UIText TxtFight2;

        [UiBind("自动战斗一次按钮")]
        protected UIBtn FightOne;

        [UiBind("自动战斗十次按钮")]
        protected UIBtn FightTen;

        [UiBind("充能文本")]
        protected UIText TxtRecharge;

        [UiBind("充能价格")]
        protected UIText TxtPrice;

        [UiBind("充能消耗图标")]
        protected UIImage CostIcon;

        [UiBind("挂点")]
        protected UnityEngine.GameObject Content;

        [UiBind("Scroll")]
        protected UnityEngine.UI.ScrollRect mScroll;

        protected BaseActivity mActivity;
        protected ActivityChallengeCommonData levelData = null;

        /// <summary>
        /// True from the start of CreateAutoChallengeItems until its last row is shown, so clicks
        /// that come during playback are ignored.
        /// </summary>
        protected bool isLoading = false;

        protected override void OnStart()
        {
            base.OnStart();
            // The parameter must be an object[] with the activity at index 0 and the level number
            // as a boxed int at index 1.
            object[] datas = mParam as object[];
            mActivity = datas[0] as BaseActivity;
            int level = (int)datas[1];
            // levelData is the challenge entry whose Level matches, and SetSpendItem and MaxCount
            // read Energy_Spend from it, so a level missing from Challenge.Datas leaves it null.
            levelData = Challenge.Datas.Find(val => val.Data.Level == level);
            SetSpendItem();
            if (Gift != null && Gift.Datas.Count > 0)
            {
                var data = Gift.Datas[0];
                // NewPrice is split on '#': the first part is parsed as the prop id for the cost
                // icon and the second is shown as the price text.
                var price = data.Data.NewPrice.Split('#');
                CostIcon.UISetProp(int.Parse(price[0]));
                TxtPrice.text = price[1];
                Recharge.OnClick = (UIBtn btn) =>
                {
                    // A click buys only while the first gift is not sold out, and it sends the
                    // price from GetChangePrice rather than the parsed text.
                    if (!data.SoldOut) Gift.BuyGift(Gift.GetChangePrice(data), data.Data.GoodsID);
                };
            }
            TxtRecharge.text = TEXT.Activity_Challenge_Recharge;
            FightOne.OnClick += (btn) =>
            {
                if (isLoading) return;
                FightOneHandle(level);
            };
            // The multi-run button asks for MaxCount runs, reads at click time, so it follows the
            // current energy.
            FightTen.OnClick += (btn) =>
            {
                if (isLoading) return;
                if (Challenge != null)
                    Challenge.ChallengeLevel(level, true, MaxCount, false, RefreshChallengedRewards);
            };
            // Plays back any rewards Challenge already holds from earlier runs when the dialog
            // opens.
            RefreshChallengedRewards();
            // Handlers are attached before Refresh is called so the first refresh already updates
            // the energy label, the button state and the price.
            Challenge.OnRefresh += ChallengeRefresh;
            if (Gift != null)
            {
                Gift.OnRefresh += GiftRefresh;
                Gift.Refresh();
            }
            Challenge.Refresh();
        }

        /// <summary>
        /// When the first gift is sold out, this hides the price, its icon, the recharge text and
        /// the button together; with no gift data it changes nothing.
        /// </summary>
        void GiftRefresh()
        {
            if (Gift.Datas.Count == 0) return;
            var gift = Gift.Datas[0];
            TxtPrice.text = Gift.GetChangePrice(gift);
            TxtPrice.gameObject.SetActive(!gift.SoldOut);
            CostIcon.gameObject.SetActive(!gift.SoldOut);
            TxtRecharge.gameObject.SetActive(!gift.SoldOut);
            Recharge.gameObject.SetActive(!gift.SoldOut);
        }

        /// <summary>
        /// The single-run cost is Energy_Spend, and the multi-run cost is Energy_Spend times
        /// MaxCount, so a cost of 5 with MaxCount 6 shows 30.
        /// </summary>
        protected virtual void SetSpendItem()
        {
            VigourIcon.UISetProp(Challenge.VigourPropId);
            CostImg1.UISetProp(Challenge.VigourPropId);
            CostImg2.UISetProp(Challenge.VigourPropId);
            TxtFight1.text = string.Format(TEXT.Activity_Challenge_AutoFight, 1);
            TxtFight2.text = string.Format(TEXT.Activity_Challenge_AutoFight, MaxCount);
            CostTxt1.text = string.Format(TEXT.Activity_Challenge_Cost, levelData.Data.Energy_Spend);
            CostTxt10.text = string.Format(TEXT.Activity_Challenge_Cost, levelData.Data.Energy_Spend * MaxCount);
        }

        protected virtual void RefreshChallengedRewards()
        {
            PlayReward();
        }

        protected void PlayReward()
        {
            mScroll.verticalNormalizedPosition = 0;
            StartCoroutine(CreateAutoChallengeItems());
        }

        protected virtual void FightOneHandle(int level, bool isFree = false)
        {
            Challenge.ChallengeLevel(level, true, 1, isFree, RefreshChallengedRewards);
        }

        /// <summary>
        /// Number of runs for the multi-run button. Below 20 energy it is always 10; from 20 up it
        /// is energy divided by the cost per run, capped at 10. For example, 30 energy at 5 per
        /// run gives 6, while 60 or 150 energy at 5 per run gives 10.
        /// </summary>
        protected virtual int MaxCount
        {
            get
            {
                if (Challenge.Vigour < 20)
                    return 10;
                else if (Challenge.Vigour < 100)
                    return UnityEngine.Mathf.Min(Challenge.Vigour / levelData.Data.Energy_Spend, 10);
                else
                    return UnityEngine.Mathf.Min(Challenge.Vigour / levelData.Data.Energy_Spend, 10);
            }
        }

        protected virtual ActivityChallengeCommon Challenge { get => (mActivity as ActivityPvE).Challenge; }

        protected virtual ActivityGiftCommon Gift { get => (mActivity as ActivityPvE).Gift; }

        /// <summary>
        /// Rows appear one per entry of AutoChallengedRewards, whose key is the run number and
        /// whose value is that run's reward list. Each row waits one frame plus 0.3 seconds, so
        /// five runs take about 1.5 seconds with isLoading held true the whole time.
        /// </summary>
        IEnumerator CreateAutoChallengeItems()
        {
            isLoading = true;
            RewardList.ForEach(val => val.Close());
            RewardList.Clear();
            // StartCoroutine runs this body up to the first yield at once, so the list is cleared
            // and scrolled to the top before PlayReward returns.
            mScroll.verticalNormalizedPosition = 1;
            var enumerator = Challenge.AutoChallengedRewards.GetEnumerator();
            while (enumerator.MoveNext())
            {
                yield return 0;
                int index = enumerator.Current.Key;
                var items = enumerator.Current.Value;
                // Each read of ActivityItem creates a new row under Content, so it is read once
                // per entry here.
                var item= ActivityItem;
                item.InitData(index, items);
                RewardList.Add(item);

                yield return new UnityEngine.WaitForSeconds(0.3f);

                // Scrolls to the bottom after each row so the newest run stays in view.
                mScroll.verticalNormalizedPosition = 0;
            }
            isLoading = false;
        }

        protected virtual ElementActivityPvEAutoFight ActivityItem { get => CreateListitem<ElementActivityPvEAutoFight>(Content); }

        protected virtual void ChallengeRefresh()
        {
            Vigour.text = Challenge.Vigour;
            // With energy of 20 or more, MaxCount can reach 0 when energy is below one run's cost,
            // for example 30 energy at 40 per run, which disables the multi-run button. Below 20
            // energy MaxCount stays 10.
            FightTen.IsValid = MaxCount > 0;
            TxtFight2.text = string.Format(TEXT.Activity_Challenge_AutoFight, MaxCount);
            CostTxt10.text = string.Format(TEXT.Activity_Challenge_Cost, levelData.Data.Energy_Spend * MaxCount);
        }

        /// <summary>
        /// Shows PageActivityPvE again, which this dialog's closing depends on.
        /// </summary>
        protected virtual void ClosePanel()
        {
            var pve = GameUi.Instance.GetPanel<PageActivityPvE>();
            pve.Enable(true);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Stops any reward playback still running so it does not create rows after the dialog
            // closes.
            StopAllCoroutines();
            if (Gift != null)
                Gift.OnRefresh -= GiftRefresh;
            Challenge.OnRefresh -= ChallengeRefresh;
            
            ClosePanel();
        }
    }
}
