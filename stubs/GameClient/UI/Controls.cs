// Stand-in for the game client's UI controls (text, image, button, toggles, menu), their helpers and constants.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using static UIConst;

public class UIText : MonoBehaviour
{
    public object text { get; set; }
    public Color color { get; set; } = Color.white;
    public bool IsGrey { get; set; }
    public void UISetArenaTxt(uint arenaType, uint arenaLevel, uint rank, uint score) => text = $"arena {arenaType}/{arenaLevel}/{rank}/{score}";
}

public class UIImage : MonoBehaviour
{
    /// <summary>What the image shows ("atlas:url", "prop:id", ...).</summary>
    public string Url;
    public bool IsGrey;
    public bool NativeSize;
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
    public float fillAmount { get; set; } = 1;
    public void SetNativeSize() => NativeSize = true;
    public void UISetArenaImg(uint arenaType, uint arenaLevel, uint rank, uint score) => Url = $"arena:{arenaType}/{arenaLevel}/{rank}/{score}";
    public void UISetProtrait(int id) => Url = "portrait:" + id;
    public void UISetProtrait256(int id) => Url = "portrait256:" + id;
}

public class UIBtn : MonoBehaviour
{
    public enum EState { Normal = 0, Enable = 1, Enabled = 1, Disable = 2, Disabled = 2, NotActive = 3 }

    public Action<UIBtn> OnClick;
    public bool IsValid { get; set; } = true;
    public EState State { get; private set; }
    internal UIToggles Toggles;

    public static UIBtn Get(GameObject go) => go.GetComponent<UIBtn>();
    public void SetState(EState state) => State = state;

    /// <summary>Taps answer only while the node is shown, the button valid and not disabled.</summary>
    public bool Interactable => gameObject.activeInHierarchy && IsValid && State != EState.Disable && State != EState.NotActive;

    /// <summary>A tap: runs OnClick and selects the button in its toggle group; false when not interactable.</summary>
    public bool Click()
    {
        if (!Interactable) return false;
        OnClick?.Invoke(this);
        Toggles?.Toggle(this);
        return true;
    }
}

public class UIToggles : MonoBehaviour
{
    /// <summary>The group's buttons by name; a name the blank prefab lacks gets a blank button.</summary>
    public class ButtonMap : Dictionary<string, UIBtn>
    {
        internal UIToggles Owner;
        public new UIBtn this[string name]
        {
            get
            {
                if (!TryGetValue(name, out var btn)) Owner.Add(btn = UIBtn.Get(Owner.transform.Find(name).gameObject));
                return btn;
            }
        }
    }

    ButtonMap mButtons;
    bool mStarted;
    public string DefaulftPress;
    public UIBtn BtnPressed;
    public string ToggledName;
    public Action<UIBtn> OnToggled;

    public ButtonMap Buttons { get { if (mButtons == null) Rebuild(); return mButtons; } }

    /// <summary>Collects the buttons under the group again.</summary>
    public void Rebuild()
    {
        mButtons = new ButtonMap { Owner = this };
        foreach (var btn in GetComponentsInChildren<UIBtn>(true)) Add(btn);
    }

    void Add(UIBtn btn)
    {
        ((Dictionary<string, UIBtn>)mButtons)[btn.name] = btn;
        btn.Toggles = this;
    }

    public void SetValid(string name, bool valid) => Buttons[name].IsValid = valid;
    public void Toggle(string name) => Toggle(Buttons[name]);

    public void Toggle(UIBtn btn)
    {
        if (btn == null) return;
        if (!Buttons.ContainsValue(btn)) Add(btn);
        BtnPressed = btn;
        ToggledName = btn.name;
        OnToggled?.Invoke(btn);
    }

    /// <summary>The group's start, after its panel's OnStart: presses the default button.</summary>
    internal void Begin()
    {
        if (mStarted) return;
        mStarted = true;
        if (mButtons == null) Rebuild();
        if (BtnPressed == null && !string.IsNullOrEmpty(DefaulftPress)) Toggle(DefaulftPress);
    }
}

public class UIMenu : MonoBehaviour
{
    public class Data
    {
        public string _Title;
        public string[] Subs;
        public Data(string title) : this(title, new string[0]) { }
        public Data(string title, string[] subs) { _Title = title; Subs = subs; }
    }

    Data[] mShowData = new Data[0];
    public string Default;
    public Action<string, string> OnSelect;

    /// <summary>Setting the entries makes one button per entry (and per sub-entry under it).</summary>
    public Data[] ShowData
    {
        get => mShowData;
        set
        {
            mShowData = value ?? new Data[0];
            foreach (var d in mShowData)
            {
                var title = d._Title;
                GetBtn(title).OnClick = _ => Select(title);
                foreach (var sub in d.Subs) GetBtn(title, sub).OnClick = _ => Select(title, sub);
            }
        }
    }

    public UIBtn GetBtn(string name) =>
        Array.Exists(mShowData, d => d._Title == name) ? UIBtn.Get(transform.Find(name).gameObject) : null;

    public UIBtn GetBtn(string name, string sub) =>
        Array.Exists(mShowData, d => d._Title == name && Array.IndexOf(d.Subs, sub) >= 0) ? UIBtn.Get(transform.Find(name).Find(sub).gameObject) : null;

    /// <summary>Selects an entry (its first sub-entry if it has any).</summary>
    public void Select(string name)
    {
        var d = Array.Find(mShowData, x => x._Title == name);
        Select(name, d != null && d.Subs.Length > 0 ? d.Subs[0] : "");
    }

    void Select(string name, string sub) => OnSelect?.Invoke(name, sub);
}

/// <summary>An animation's event: showing the node (or a parent) plays it, and at its end it calls the IntAct set by then.</summary>
public class UIAnimEvent : MonoBehaviour
{
    public const float Seconds = 0.5f;
    public Action<int> IntAct;
    void Fire() => IntAct?.Invoke(0);

    internal override void OnActivated()
    {
        ClientHost.CancelInvoke(this, Fire);
        ClientHost.Invoke(this, Fire, Seconds);
    }

    internal override void OnDestroy() => ClientHost.Forget(this);
}

public class UIMono : MonoBehaviour
{
    public Action<PointerEventData> OnClick;
}

public static class UIConst
{
    public enum ClassType { Props, Gundam, AD, Portrait }

    /// <summary>Item kinds (the "type" column of the item tables): fragments are 6 (mech) and 8 (pilot).</summary>
    public enum EItemType
    {
        Unit = 1, Gundam = 2, Pilot = 3, Partner = 4, TacticCard = 5,
        CARD_DEBRIS = 6, T_GundamFragment = 6, UnitFragment = 7, ROLE_DEBRIS = 8, T_PortraitFragment = 8,
    }
}

public enum ResType { Props }

public static class UIExtension
{
    /// <summary>The node's button runs onClick when tapped.</summary>
    public static void UIOnClick(this GameObject go, Action<UIBtn> onClick) => UIBtn.Get(go).OnClick = onClick;

    public static void UISet(this UIImage img, string url, string atlas = null) => img.Url = string.IsNullOrEmpty(atlas) ? url : atlas + ":" + url;
    public static void UISet(this UIImage img, string url, ClassType type) => img.UISet(url, type.ToString());
    public static void UISet(this UIImage img, string url, ResType type) => img.UISet(url, type.ToString());
    public static void UISetProp(this UIImage img, int propId) => img.Url = "prop:" + propId;
    public static void UISetCurrency(this UIImage img) => img.Url = "currency";
    public static void UISetGrey(this GameObject go) => go.UISetGreyExceptSpecialy(null);

    /// <summary>Greys every text and image under the node, except nodes named except.</summary>
    public static void UISetGreyExceptSpecialy(this GameObject go, string except)
    {
        foreach (var c in go.GetComponentsInChildren<Component>(true))
        {
            if (c.name == except) continue;
            if (c is UIText t) t.IsGrey = true;
            if (c is UIImage i) i.IsGrey = true;
        }
    }

    public static RectTransform UIRectTransform(this GameObject go) => (RectTransform)go.transform;
    public static Texture2D GetScreenShot(RectTransform rect, Camera camera) => new Texture2D { name = rect.name };

    /// <summary>Shares the picture on the channel; the share completes at once.</summary>
    public static void ShareScreenShot(Texture2D tex, ProtoMsg.EShareChannel channel, Action onShared = null)
    {
        GameUi.Tips.Add("Share: " + channel);
        onShared?.Invoke();
    }
}

public static class UIAudio
{
    public static void Play(string name) { }
}

public static class FunLink
{
    /// <summary>Jumps to a client screen (mall, arena, ...): recorded as "Link: name".</summary>
    public static void StateLink(string link) => GameUi.Tips.Add("Link: " + link);
}
