// Stand-in for the game client's own pages, dialogs, tips and list items that the hot-update code opens, derives from or drives.
using System;
using System.Collections.Generic;
using ProtoMsg;
using UnityEngine;

/// <summary>A client panel with a close button ("Close").</summary>
public class ClientPanel : WidgetHandler
{
    [UiBind("Close")] protected UIBtn mCloseBtn;
    protected override void OnStart() => mCloseBtn.OnClick = _ => Close();
}

public static class PageFlashTip
{
    public static void ShowFlashTip(string text, bool b = false) => GameUi.Tips.Add("Flash: " + text);
}

public static class PageExpressTip
{
    /// <summary>The item-info tip for an item id.</summary>
    public static void ShowExpressTip(int id) => GameUi.Tips.Add("Express: " + id);
}

public static class PageFullScreenTip
{
    public static void ShowFullScreenTip<T>(bool b) where T : WidgetHandler => GameUi.Instance.CreatePanel<T>(b);
}

public class PageCommonTip : ClientPanel
{
    public class TipData { public string Title; public string Content; }
    [UiBind("Title")] UIText mTitle;
    [UiBind("Content")] UIText mContent;

    protected override void OnStart()
    {
        base.OnStart();
        var data = mParam as TipData ?? new TipData();
        mTitle.text = data.Title;
        mContent.text = data.Content;
        GameUi.Tips.Add($"Tip: {data.Title} | {data.Content}");
    }
}

/// <summary>A message box; "Confirm" and "Cancel" close it and run the callbacks given.</summary>
public class DialogMessageBox : WidgetHandler
{
    [UiBind("Title")] UIText mTitle;
    [UiBind("Content")] UIText mContent;
    [UiBind("Confirm")] UIBtn mConfirm;
    [UiBind("Cancel")] UIBtn mCancel;
    public Action OnConfirm, OnCancel;

    public static DialogMessageBox ShowMessageBox(string title, string content, Action onConfirm = null, Action onCancel = null)
    {
        GameUi.Tips.Add($"Message: {title} | {content}");
        var box = GameUi.Instance.CreatePanel<DialogMessageBox>();
        box.mTitle.text = title;
        box.mContent.text = content;
        box.OnConfirm = onConfirm;
        box.OnCancel = onCancel;
        box.mCancel.gameObject.SetActive(onCancel != null);
        return box;
    }

    protected override void OnStart()
    {
        mConfirm.OnClick = _ => { Close(); OnConfirm?.Invoke(); };
        mCancel.OnClick = _ => { Close(); OnCancel?.Invoke(); };
    }
}

/// <summary>An entry button that PageHead.CreateActivityNode made.</summary>
public class ElementHeadNode
{
    public readonly GameObject Node;
    public ElementHeadNode(GameObject node) { Node = node; }
    public void ShowHeadNode(bool show) => Node.SetActive(show);
    public void Destroy() => UnityEngine.Object.Destroy(Node);
}

/// <summary>The main screen's head bar; its activity refresh runs the hot-update's Hf_PageHead.RefreshActivity and
/// refreshes its own entries.</summary>
public class PageHead : WidgetHandler
{
    protected override void OnStart()
    {
        RefreshNoviceLogin();
        RefreshOpenServerReward();
    }

    public void RefreshActivity()
    {
        GameUi.CallHotFix("HotFix_Project.Hf_PageHead.Hf_PageHead", "RefreshActivity");
        RefreshNoviceLogin();
        RefreshOpenServerReward();
    }

    /// <summary>An entry button named name, showing icon, that runs onClick when tapped.</summary>
    public ElementHeadNode CreateActivityNode(string name, string icon, Action onClick, bool b)
    {
        var node = gameObject.transform.Find(name).gameObject;
        node.GetComponent<UIImage>().UISet(icon);
        node.UIOnClick(_ => onClick?.Invoke());
        return new ElementHeadNode(node);
    }

    // The client's own head entries for combat action and glorious battle are not stood in for.
    public void RefreshCombatAction() { }
    public void RefreshGloriousBattle() { }

    /// <summary>One entry ("NoviceLogin<id>") per novice login of the hot-update's activity manager, opening PageNoviceLogin with it.</summary>
    public void RefreshNoviceLogin() => RefreshEntries("NoviceLogin", "NoviceLogins", "HotFix_Project.Activity.PageNoviceLogin");

    /// <summary>One entry ("Composite<id>") per composite activity, opening PageCompositeActivity with it.</summary>
    public void RefreshOpenServerReward() => RefreshEntries("Composite", "CompositeActivities", "HotFix_Project.Activity.PageCompositeActivity");

    /// <summary>Shows an entry per activity of the manager's dictionary field and hides those of activities gone.</summary>
    void RefreshEntries(string prefix, string field, string page)
    {
        foreach (var child in gameObject.transform.Children)
            if (child.name.StartsWith(prefix)) child.gameObject.SetActive(false);
        var manager = GameUi.CallHotFix("HotFix_Project.Manager.Hf_ActivityManager", "get_Instance");
        if (manager?.GetType().GetField(field).GetValue(manager) is System.Collections.IDictionary activities)
            foreach (System.Collections.DictionaryEntry a in activities)
                CreateActivityNode(prefix + a.Key, null, () => GameUi.Instance.CreatePanel(page, a.Value), true).ShowHeadNode(true);
    }
}

/// <summary>The home screen: one activity entry button ("Entry", tip "EntryTip") and the activity-centre red dot ("ActivityCenterTip").</summary>
public class PageHome : WidgetHandler
{
    [UiBind("Entry")] UIBtn mEntry;
    [UiBind("EntryTip")] GameObject mEntryTip;
    [UiBind("ActivityCenterTip")] UIText mCenterTip;
    [UiBind("ActivityCenter")] UIBtn mCenter;
    public Action EntryAction;
    public int ActivityCenterTipCount;

    protected override void OnStart() => mCenter.OnClick = _ => GameCore.Instance.PushState(eGameState.Activity, null);

    public UIImage EntryImage => mEntry.GetComponent<UIImage>();
    public bool ShowEntry => mEntry.gameObject.activeSelf;
    public bool ShowEntryTip => mEntryTip.activeSelf;

    public void SetActivityCenterTipCount(int count)
    {
        ActivityCenterTipCount = count;
        mCenterTip.text = count;
        mCenterTip.gameObject.SetActive(count > 0);
    }

    public void SetEntryAction(Action action)
    {
        EntryAction = action;
        mEntry.OnClick = _ => EntryAction?.Invoke();
    }

    public void SetEntryImage(string a, string b) => EntryImage.UISet(a, b);
    public void SetEntryNativeSize() => EntryImage.SetNativeSize();
    public void SetShowEntry(bool show) => mEntry.gameObject.SetActive(show);
    public void SetShowEntryTip(bool show) => mEntryTip.SetActive(show);
    public bool TapEntry() => mEntry.Click();
    public void RefreshActivityEntry() => GameUi.CallHotFix("HotFix_Project.Activity.Hf_PageHome", "ILRefreshActivityEntry");
    public void RefreshActivity() => GameUi.CallHotFix("HotFix_Project.Activity.Hf_PageHome", "ILRefreshActivity");
}

/// <summary>The share page: tapping "Share" shares and then reports it through NotifyShareAction.</summary>
public class PageShareEnd : ClientPanel
{
    [UiBind("Share")] UIBtn mShare;

    protected override void OnStart()
    {
        base.OnStart();
        mShare.OnClick = _ => UIExtension.ShareScreenShot(new Texture2D(), default, NotifyShareAction);
    }

    protected virtual void NotifyShareAction() { }
}

public class PageShareMS : ClientPanel
{
    [UiBind("Gundam")] UIText mGundam;
    public bool CanShare;
    public void SetGundam(int id) => mGundam.text = id;
}

public class PageSharePilot : ClientPanel
{
    [UiBind("Pilot")] UIText mPilot;
    public bool CanShare;
    public void SetPilot(int id) => mPilot.text = id;
}

/// <summary>The reward pop-up: shows a title and the items.</summary>
public class PageActiveQuestReward_02 : ClientPanel
{
    [UiBind("Title")] UIText mTitle;
    [UiBind("Items")] UIText mItems;
    Item[] mItemList = new Item[0];
    public AwardState Status;

    public string Title { get => mTitle.text as string; set => mTitle.text = value; }

    public Item[] Items
    {
        get => mItemList;
        set
        {
            mItemList = value ?? new Item[0];
            mItems.text = string.Join(", ", Array.ConvertAll(mItemList, i => $"{i.uiId}x{i.uiCount}"));
        }
    }

    public void SetCacheItems(List<UnitShowItem_02.CacheItemData> items) =>
        Items = items.ConvertAll(c => c.Item).ToArray();
}

namespace ActiveQuestReward
{
    public class PageActiveQuestReward : ClientPanel { }
}

/// <summary>A client pop-up of the login queue: its close shows the next one.</summary>
public class ClientPopup : ClientPanel
{
    protected override void OnClose() => GameUi.CallHotFix("HotFix_Project.Manager.Hf_ActivityManager", "ILNextAdvertisement");
}

public class PageVIPRechargeTip : ClientPopup { }
/// <summary>The supply boxes and the level-up reward: opening the dialog takes them, so the queue moves on.</summary>
public class DialogSupplyTreasureBox : ClientPopup { protected override void OnStart() { base.OnStart(); SupplyManager.Instance.SupplyBox.Clear(); } }
public class DialogGradeUpReward : ClientPopup { protected override void OnStart() { base.OnStart(); HomeManager.Instance.CheckLevelReward = false; } }

/// <summary>The supply shop; the hot-update code asks it to run its (limited-time) supply.</summary>
public class PageSupply : ClientPanel
{
    public int SupplyRuns, LimitTimeSupplyRuns;
    public void ILRuntimeDoSupply() => SupplyRuns++;
    public void ILRuntimeDoLimitTimeSupply() => LimitTimeSupplyRuns++;
}

/// <summary>A red dot with a count, hidden at zero.</summary>
public class UnitBonusTips : ListitemHandler
{
    [UiBind("Count")] UIText mCount;
    public int Count;

    public void SetCount(int count)
    {
        Count = count;
        mCount.text = count;
        SetShow(count > 0);
    }
}

public class UnitBonusCountTips : UnitBonusTips { }

/// <summary>An item tile (icon "Icon", count "Count"); AddShowInfo shows it and makes a tap open its info tip.</summary>
public class UnitShowItem_02 : ListitemHandler
{
    public class CacheItemData { public Item Item; }
    [UiBind("Icon")] protected UIImage mIcon;
    [UiBind("Count")] protected UIText mCount;
    public Item Data;

    public void AddShowInfo()
    {
        mIcon.UISetProp((int)Data.uiId);
        mCount.text = Data.uiCount;
        gameObject.UIOnClick(_ => PageExpressTip.ShowExpressTip((int)Data.uiId));
    }
}

public class UnitSelectItem : UnitShowItem_02
{
    public bool CanSelect = true;
    public uint Index;

    public void SetData(Item item)
    {
        Data = item;
        AddShowInfo();
        SetShow(true);
    }
}

public class UnitLevelShow : ListitemHandler
{
    [UiBind("Level")] UIText mLevel;
    public int Level { get => mLevel.text is int l ? l : 0; set => mLevel.text = value; }
}
