/*
 * Updates the home page's activity entry from hot-fix code. ILRefreshActivity lazily creates the
 * single instance, finds the PageHome panel, sets the activity-center red dot, then rebuilds a map
 * from each live activity to the panel type that opens it and applies it through
 * RefreshActivityEntry. ILRefreshActivityEntry re-applies the cached map without rebuilding it.
 * ILOnClose drops the map, the panel reference and the instance, so the next refresh starts from
 * scratch.
 */
using System;
using System.Collections.Generic;
using HotFix_Project;
using HotFix_Project.Manager;

namespace HotFix_Project.Activity
{
    /// <summary>
    /// 包主界面的活动入口刷新
    /// </summary>
    public class Hf_PageHome
    {
        /// <summary>
        /// 缓存活动的字典，方便修改
        /// </summary>
        private Dictionary<BaseActivity, Type> mActivitys = new Dictionary<BaseActivity, Type>();
        /// <summary>
        /// Null until ILRefreshActivity first runs, and again after ILOnClose.
        /// </summary>
        private static Hf_PageHome mInstance;
        /// <summary>
        /// Cached panel; it is looked up again only while null.
        /// </summary>
        private PageHome mPagehome;

        public static void ILRefreshActivity()
        {
            if (mInstance == null)
            {
                mInstance = new Hf_PageHome();
            }

            // 注册活动
            mInstance.RefreshActivity();
        }

        //每一个热更位置都写一个活动的注册
        private void RefreshActivity()
        {
            if (mPagehome == null)
            {
                mPagehome = GameUi.Instance.GetPanel<PageHome>();
            }

            // If the home panel isn't open there is nothing to update, and the map keeps its
            // previous contents.
            if (mPagehome == null)
                return;

            //设置活动小红点
            mPagehome.SetActivityCenterTipCount(Hf_ActivityManager.Instance.GetActivityCenterBonusCount());
            //清空缓存
            if (Hf_ActivityManager.Instance != null)
            {
                mActivitys.Clear();
            }

            // Each non-null activity is added with its panel type; Dictionary.Add throws if the
            // same activity object is added twice.
            if (Hf_ActivityManager.Instance.ActivityAegisHome != null)
            {
                mActivitys.Add(Hf_ActivityManager.Instance.ActivityAegisHome, typeof(PageAegisHome));
            }
            if (Hf_ActivityManager.Instance.ActivityChristmas2020 != null)
            {
                mActivitys.Add(Hf_ActivityManager.Instance.ActivityChristmas2020, typeof(PageChristmas2020Home));
            }
            if (Hf_ActivityManager.Instance.ActivitySeedHome != null)
            {
                mActivitys.Add(Hf_ActivityManager.Instance.ActivitySeedHome, typeof(PageSeedHome));
            }
            if (Hf_ActivityManager.Instance.GloriousBattle != null)
            {
                mActivitys.Add(Hf_ActivityManager.Instance.GloriousBattle, typeof(PageActivityExchange));
            }
            if (Hf_ActivityManager.Instance.CombatAction != null)
            {
                mActivitys.Add(Hf_ActivityManager.Instance.CombatAction, typeof(PageActivityExchange2));
            }
            if(Hf_ActivityManager.Instance.NationalDay2020 != null)
            {
                mActivitys.Add(Hf_ActivityManager.Instance.NationalDay2020, typeof(PageActivityNationalDay2020));
            }
            // The map is applied right away, so the entry matches the activities just registered.
            RefreshActivityEntry();
        }

        /// <summary>
        /// 重新刷新活动入口
        /// </summary>
        public static void ILRefreshActivityEntry()
        {
            // Does nothing before the first ILRefreshActivity, because there is no instance or map
            // yet.
            if (mInstance == null)
                return;
            mInstance.RefreshActivityEntry();
        }

        public void RefreshActivityEntry()
        {
            if (mPagehome == null)
                return;
            // The entry and its tip start hidden and are switched on only when an activity is
            // found.
            mPagehome.SetShowEntry(false);
            mPagehome.SetShowEntryTip(false);

            if (Hf_ActivityManager.Instance == null)
                return;
            if (mActivitys.Count != 0)
            {
                var enumerator = mActivitys.GetEnumerator();
                // Every activity overwrites the one entry's image, click action and tip, so with
                // several activities the one enumerated last is what shows.
                while (enumerator.MoveNext())
                {
                    //界面
                    Type panelType;
                    //活动
                    var activity = enumerator.Current.Key;
                    if (activity == null)
                    {
                        continue;
                    }

                    panelType = enumerator.Current.Value;

                    mPagehome.SetShowEntry(true);

                    if (!string.IsNullOrEmpty(activity.EntryIcon))
                    {
                        // An empty icon name keeps whatever image the entry already had.
                        mPagehome.SetEntryImage(activity.EntryIcon, "AD");
                    }

                    // The lambda captures this iteration's activity and panel type and opens the
                    // panel by its full type name, with the activity as the parameter.
                    mPagehome.SetEntryAction(() =>
                    {
                        if (activity != null)
                            ILRuntimeUtils.CreatePanel(panelType.FullName, activity);
                    });

                    // The tip shows when the activity reports a positive bonus count.
                    mPagehome.SetShowEntryTip((activity.GetBonusCount() > 0));
                }
            }
            else
            {
                mPagehome.SetShowEntry(false);
                mPagehome.SetShowEntryTip(false);
            }

            // Runs on every path after the null checks, so the entry image is resized to native
            // size after any image change.
            mPagehome.SetEntryNativeSize();
        }

        public static void ILOnClose()
        {
            if (mInstance != null)
            {
                // The map and panel reference are cleared before the instance is dropped.
                mInstance.mActivitys.Clear();
                mInstance.mPagehome = null;
                mInstance = null;
            }
        }
    }
}
