/*
 * Keeps the first-recharge entry button on the PageHead panel in step with the first-recharge
 * activity, through one lazily created instance. RefreshActivity creates the instance if needed,
 * caches the panel on first success and then refreshes the button. The button is built once, when
 * both the activity and the panel exist, and is then shown or hidden on each call. Destroy removes
 * the button and drops the instance, so the next refresh starts over.
 */
using HotFix_Project.Activity;
using HotFix_Project.Manager;
using UnityEngine;

namespace HotFix_Project.Hf_PageHead
{
	public class Hf_PageHead : BaseObject
    {
        static Hf_PageHead mInstance;

        //主页面的Panel
        PageHead mPagehead = null;
        
        //首充
        ElementHeadNode mFirstRecharge = null;
        
        public static void RefreshActivity()
        {
            if (mInstance == null)
            {
                //先生成一个
                mInstance = new Hf_PageHead();
            }
            mInstance.ILRefreshActivity();
        }

        /// <summary>
        /// 刷新活动的按钮
        /// </summary>
        void ILRefreshActivity()
        {
            ILRuntimeUtils.Log("ILRefreshActivity");
            if (mPagehead == null)
            {
                // Looked up again only while the cache is null; once found, the panel is kept
                // until Destroy.
                mPagehead = GameUi.Instance.GetPanel<PageHead>();
            }
            RefreshFirstRecharge();
        }
        

        /// <summary>
        /// 刷新首次充值的活动
        /// </summary>
        void RefreshFirstRecharge()
        {
            if (mFirstRecharge == null && Hf_ActivityManager.Instance.FirstRecharge !=null && mPagehead != null)
            {
                // Built only once. The label falls back to the literal "首充" when EntryName is
                // empty and is otherwise passed through TEXT.Get. A click opens
                // PageActivityFirstRecharge on the top canvas, with the activity as its parameter.
                mFirstRecharge = mPagehead.CreateActivityNode(
                    string.IsNullOrEmpty(Hf_ActivityManager.Instance.FirstRecharge.Data.EntryName)
                        ? "首充"
                        : TEXT.Get(Hf_ActivityManager.Instance.FirstRecharge.Data.EntryName),
                    Hf_ActivityManager.Instance.FirstRecharge.EntryIcon,
                    () =>
                    {
                        ILRuntimeUtils.CreatePanel<Activity.PageActivityFirstRecharge>(
                            Hf_ActivityManager.Instance.FirstRecharge, true);
                    }, true);
            }

            if (mFirstRecharge != null)
            {
                // Shown only while some purchase entry is not sold out. For example, with two
                // entries and only the second sold out, FindIndex returns 0, which is >= 0, so the
                // button shows. With both sold out, or no activity, it returns -1 or the check
                // fails, and the button hides.
                mFirstRecharge.ShowHeadNode(
                    Hf_ActivityManager.Instance.FirstRecharge != null &&
                    Hf_ActivityManager.Instance.FirstRecharge.Purchase.Datas.FindIndex(data => !data.SoldOut) >= 0);
            }
        }
        
        public static void Destroy()
        {
            if (mInstance != null)
            {
                mInstance.OnDestroy();
            }

            // Cleared even when it was already null, so the next RefreshActivity always builds a
            // new instance.
            mInstance = null;
        }

        void OnDestroy()
        {
            if (mFirstRecharge != null)
            {
                mFirstRecharge.Destroy();
                mFirstRecharge = null;
            }
        }
    }
}
