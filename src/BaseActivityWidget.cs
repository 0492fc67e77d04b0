/*
 * Shared base for activity pages and dialogs: it wires the close button, shows rule pop-ups,
 * creates list items and function elements, plays a first-visit intro and answers the Android back
 * key. Created elements and reward tiles are kept in Elements and Items, so later calls can
 * refresh or close them by function type and group id. OnClose empties both lists. Marking a page
 * as the main page sends an activity-open request to the server, and closing a main page moves the
 * activity manager to its next advertisement.
 */
using System.Collections.Generic;
using HotFix_Project.Manager;
using ProtoBuf;
using ProtoMsg;
using UnityEngine;

namespace HotFix_Project.Activity
{
    public abstract class BaseActivityWidget : WidgetHandler
    {
        [UiBind("关闭 节点")] protected GameObject mClose;
        [UiBind("背景 节点")] protected UIImage mBg;
        private bool isMainPage;
        /// <summary>
        /// The setter sends Activity_Open_CS on every assignment, whatever the value. OnClose reads
        /// the getter to decide whether to call NextAdvertisement.
        /// </summary>
        protected bool mIsMainPage
        {
            set
            {
                isMainPage = value;
                Msg_Activity_Open_CS csMsg = new ProtoMsg.Msg_Activity_Open_CS();
                GameNet.Main.Request(MsgModule.MsgModule_Activity, MsgModule_Activity.MsgId.Activity_Open_CS,
                    csMsg, false,10000);  
            }
            get { return isMainPage; }
        }

        protected int mLastRefreshTime = int.MaxValue;

        protected void ILCreateListitem<T>(GameObject parent, object param = null)
        {
            CreateListitem(typeof(T).FullName, parent, param);
        }
        
        /// <summary>
        /// Types whose full name lacks HotFix_Project go through the base generic creator. All
        /// others are created by full type name and cast back to T.
        /// </summary>
        protected T CreateListitem<T>(GameObject parent, object param = null) where T : ListitemHandler
        {
            if (!typeof(T).FullName.Contains("HotFix_Project"))
            {
                return base.CreateListitem<T>(parent, param);
            }
            return CreateListitem(typeof(T).FullName,parent,param) as T;
        }

        /// <summary>
        /// A subclass that overrides OnStart without calling this gets no default close handler.
        /// </summary>
        protected override void OnStart()
        {
            mClose.UIOnClick(btn =>
            {
                Close();
            });
        }
        protected virtual void Init()
        {
        }

        protected void ShowActivityRule(string rule)
        {
            GameUi.Instance.CreatePanel<PageCommonTip>(new PageCommonTip.TipData()
            {
                Title = TEXT.Activity_Tips_Detalis,
                Content = rule
            });
        }

        /// <summary>
        /// The rule argument is a text key, and it is resolved with TEXT.Get on each click rather
        /// than once here.
        /// </summary>
        protected void InitRule(GameObject gameObject,string rule)
        {
            gameObject.UIOnClick(btn =>
            {
                ShowActivityRule(TEXT.Get(rule));
            });
        }
        
        protected virtual void Refresh()
        {
        }

        protected List<BaseElement> Elements = new List<BaseElement>();
        protected List<ActivityShowItemCommon> Items = new List<ActivityShowItemCommon>();
        /// <summary>常规创建 BaseElement</summary>
        protected void CreateElement<TElement, TData>(GameObject parent, List<TData> datas, 
        System.Action<int, System.Action, System.Action> request = null, object param = null)
        where TElement : BaseElement
        where TData : BaseActivityFunctionData
        {
            // Each data entry gets its own element, and all of them share the same request
            // callback and param.
            datas.ForEach(data =>
            {
                var element = CreateListitem<TElement>(parent, data, request, param);
                Elements.Add(element);
            });
        }

        /// <summary> 创建 BaseElement </summary>
        protected T CreateListitem<T>(GameObject parent, BaseActivityFunctionData data,
        System.Action<int, System.Action, System.Action> request = null, object param = null)
        where T : BaseElement
        {
            // With only a parent given, this call resolves to the ILCreateListitem overload that
            // returns the handler, so the cast to T has a value to work on.
            var element = ILCreateListitem<T>(parent) as T;
            element.InitData(data, request, param);
            return element;
        }
        
        protected ListitemHandler ILCreateListitem<T>(GameObject parent)
        {
            return CreateListitem(typeof(T).FullName, parent);
        }

        /// <summary>
        /// 检查进入活动时需要播放的cg，每个cg只会在该活动开启后的第一次进入时播放
        /// </summary>
        /// <param name="activityId">活动id</param>
        /// <param name="versionCode">活动版本</param>
        /// <param name="root">主界面根节点</param>
        /// <param name="cgRoot">cg窗口节点</param>
        protected void CheckEnterCG(int activityId, string versionCode, GameObject root, GameObject cgRoot)
        {
            // The key ties the flag to the concrete page type, account, activity and version, so a
            // new version code plays the intro again. For example, type PageX with account 42,
            // activity 7 and version v2 gives PageXCG_42_7_v2.
            string key = $"{GetType().Name}CG_{PlayerManager.Instance.AccId}_{activityId}_{versionCode}";
            if (!xPlayerPrefs.HasKey(key) ||
                xPlayerPrefs.GetInt(key) != 1)
            {
                // The flag is written and saved before the intro plays, so leaving during the
                // intro still counts as watched.
                xPlayerPrefs.SetInt(key, 1);
                xPlayerPrefs.Save();
                PlayCG(root, cgRoot);
            }
            else
            {
                EndCG(root, cgRoot);
            }
        }
        
        protected void PlayCG(GameObject root, GameObject cgRoot)
        {
            root.SetActive(false);
            cgRoot.SetActive(true);
        }

        protected void EndCG(GameObject root, GameObject cgRoot)
        {
            root.SetActive(true);
            cgRoot.SetActive(false);
        }
        
        protected void DestroyElement(ActivityFunctionType type, int groupId = 0)
        {
            // Matching elements are closed inside the predicate, so teardown and removal happen in
            // one pass. Elements of other types or groups stay.
            Elements.RemoveAll(e =>
            {
                if (e.mFunctionData.FType == type && e.mFunctionData.GroupId == groupId)
                {
                    e.Close();
                    return true;
                }

                return false;
            });
        }

        protected void RefreshAllElement(ActivityFunctionType type, int groupId = 0, object param = null)
        {
            Elements.ForEach(element =>
            {
                if (element.mFunctionData.FType == type && element.mFunctionData.GroupId == groupId)
                {
                    element.Refresh(param);
                }
            });
        }

        /// <summary>
        /// Uses the same filter as the overload above, but passes a number, such as the current
        /// day, to Refresh(int, object).
        /// </summary>
        protected void RefreshAllElement(int numParam, ActivityFunctionType type, int groupId = 0, object param = null)
        {
            Elements.ForEach(element =>
            {
                if (element.mFunctionData.FType == type && element.mFunctionData.GroupId == groupId)
                {
                    element.Refresh(numParam, param);
                }
            });
        }

        /// <summary>
        /// 创建通用的显示物品预设弹框
        /// </summary>
        protected void CreateRewardItem<T>(GameObject content, int[] rewards, int[] counts, string itemBg = "", bool playchangeani = false)
        where T : ActivityShowItemCommon
        {
            // counts must hold at least as many entries as rewards, because counts[i] is read for
            // each reward index.
            for (var i = 0; i < rewards.Length; i++)
            {
                var item = CreateListitem<T>(content);
                item.InitData(rewards[i], counts[i], itemBg, playchangeani);
                Items.Add(item);
            }
        }

        protected override void OnClose()
        {
            // mIsMainPage is only read here. Assigning it would send another open request.
            if (Hf_ActivityManager.Instance != null && mIsMainPage)
            {
                Hf_ActivityManager.Instance.NextAdvertisement();
            }

            // Clearing only drops the references and does not close the tiles.
            Elements.Clear();
            Items.Clear();
        }
        
        /// <summary>
        /// Android系统返回键处理
        /// 返回bool值 true表示由本界面处理返回 可以关闭本地UI false表示由上层或其他界面处理关闭逻辑
        /// </summary>
        protected override bool OnApplicationBack()
        {
            // The close node takes priority when both nodes are active. Invoking its registered
            // click acts like a tap, and returning false hands the back key to other UI.
            if (mClose.activeInHierarchy)
            {
                Get(mClose).OnClick?.Invoke(null);
                return true;
            }
            else if(mBg.gameObject.activeInHierarchy)
            {
                Get(mBg.gameObject).OnClick?.Invoke(null);
                return true;
            }
            return false;
        }
    }
}
