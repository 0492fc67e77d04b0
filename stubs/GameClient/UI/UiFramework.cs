// Stand-in for the game client's UI framework: panels and list items built as blank node trees from their [UiBind] fields, and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
public class UiBindAttribute : Attribute
{
    public readonly string Name;
    public UiBindAttribute() { }
    public UiBindAttribute(string name) { Name = name; }
}

[AttributeUsage(AttributeTargets.Field)]
public class UiInitAttribute : Attribute
{
    public readonly string Path;
    public UiInitAttribute(string path) { Path = path; }
}

[AttributeUsage(AttributeTargets.Class)]
public class UiBindTypeAttribute : Attribute
{
    public readonly string Path;
    public UiBindTypeAttribute(string path) { Path = path; }
}

/// <summary>Ties a handler to its root node, so that destroying the node closes the handler.</summary>
public class UiHandlerNode : Component
{
    public UiHandler Handler;
    internal override void OnDestroy() => Handler?.Close();
}

public class UiHandler
{
    public object mParam;
    public GameObject gameObject { get; internal set; }
    public bool IsClosed { get; private set; }
    internal UiHandler Owner;
    internal readonly List<UiHandler> Childs = new List<UiHandler>();
    internal Action UpdateAction;
    /// <summary>Runs once the handler has closed.</summary>
    internal Action Closed;

    protected virtual void OnStart() { }
    protected virtual void OnUpdate() { }
    protected virtual void OnClose() { }
    internal void Start() => OnStart();
    internal void Update() { if (gameObject.activeInHierarchy) OnUpdate(); }

    /// <summary>Runs OnClose, closes the list items it made, drops its node, coroutines and timed calls.</summary>
    public void Close()
    {
        if (IsClosed) return;
        IsClosed = true;
        if (UpdateAction != null) ClientHost.RemoveFrameAction(UpdateAction);
        try { OnClose(); }
        finally
        {
            CloseChilds();
            ClientHost.Forget(this);
            Owner?.Childs.Remove(this);
            if (this is WidgetHandler w) GameUi.Instance.Panels.Remove(w);
            UnityEngine.Object.Destroy(gameObject);
            Closed?.Invoke();
        }
    }

    public void CloseChilds()
    {
        foreach (var c in Childs.ToArray()) c.Close();
    }

    public T CreateListitem<T>(GameObject parent, object param = null) where T : ListitemHandler =>
        (T)GameUi.Build(typeof(T), parent, param, this);

    public ListitemHandler CreateListitem(string typeName, GameObject parent, object param = null) =>
        (ListitemHandler)GameUi.Build(GameUi.FindType(typeName), parent, param, this);

    /// <summary>A new item of the source's type (with its param) under the parent.</summary>
    public T CloneListitem<T>(T source, GameObject parent) where T : ListitemHandler =>
        (T)GameUi.Build(source.GetType(), parent, source.mParam, this);

    public T ILCloneListitem<T>(T source, string typeName, GameObject parent, object param) where T : ListitemHandler =>
        (T)GameUi.Build(GameUi.FindType(typeName), parent, param, this);

    public UIBtn Get(GameObject go) => UIBtn.Get(go);

    public void StartCoroutine(IEnumerator routine) => ClientHost.StartCoroutine(this, routine);
    public void StopCoroutine(IEnumerator routine) => ClientHost.StopCoroutine(this, routine);
    public void StopAllCoroutines() => ClientHost.StopAllCoroutines(this);
    public void Invoke(Action action, float delay, float repeatRate = 0) => ClientHost.Invoke(this, action, delay, repeatRate);
    public bool HasInvoke(Action action) => ClientHost.HasInvoke(this, action);
    public void CancelInvoke(Action action) => ClientHost.CancelInvoke(this, action);
    public void CancelAllInvoke() => ClientHost.CancelInvoke(this, null);
}

public class WidgetHandler : UiHandler
{
    public bool Enabled { get; private set; } = true;
    public bool active { get => gameObject.activeSelf; set => gameObject.SetActive(value); }

    public void Enable(bool enable)
    {
        Enabled = enable;
        if (enable) OnEnable();
    }

    protected virtual void OnEnable() { }

    /// <summary>The back key; true when handled.</summary>
    protected virtual bool OnApplicationBack()
    {
        Close();
        return true;
    }

    internal bool Back() => OnApplicationBack();
}

public class ListitemHandler : UiHandler
{
    public RectTransform transform => (RectTransform)gameObject.transform;
    public bool IsShow => gameObject.activeSelf;
    public void SetShow(bool show) => gameObject.SetActive(show);
}

public class GameUi
{
    public static GameUi Instance = new GameUi();

    /// <summary>What tips, message boxes and links showed, oldest first (UiDriver.TakeTips empties it).</summary>
    public static readonly List<string> Tips = new List<string>();

    /// <summary>Open panels, oldest first.</summary>
    public readonly List<WidgetHandler> Panels = new List<WidgetHandler>();
    public bool BlackMask;

    static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

    public static void ShowError(string error) => Tips.Add("Error: " + error);

    /// <summary>Closes every panel and forgets the recorded tips.</summary>
    public static void ResetStandIn()
    {
        foreach (var p in Instance.Panels.ToArray())
        {
            try { p.Close(); } catch (Exception) { /* a panel whose close fails is dropped anyway */ }
        }
        Instance = new GameUi();
        Tips.Clear();
        sPrefabs = null;
    }

    public T GetPanel<T>() where T : WidgetHandler
    {
        for (var i = Panels.Count - 1; i >= 0; i--)
            if (Panels[i] is T t) return t;
        return null;
    }

    public T CreatePanel<T>(object param = null, bool isTopCanvas = false) where T : WidgetHandler =>
        (T)CreatePanel(typeof(T), param, isTopCanvas);

    public void CreatePanelAsync<T>(object param = null, bool isTopCanvas = false) where T : WidgetHandler =>
        CreatePanel(typeof(T), param, isTopCanvas);

    /// <summary>Opens a panel by its full type name, as the client does for hot-update panels.</summary>
    public WidgetHandler CreatePanel(string panelName, object param = null, bool isTopCanvas = false) =>
        CreatePanel(FindType(panelName), param, isTopCanvas);

    public WidgetHandler CreatePanel(Type panelType, object param = null, bool isTopCanvas = false) =>
        (WidgetHandler)Build(panelType, null, param, null);

    public void SetBlackMask(bool show) => BlackMask = show;

    internal static Type FindType(string fullName)
    {
        if (sTypes.TryGetValue(fullName, out var t)) return t;
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            if ((t = asm.GetType(fullName)) != null) return sTypes[fullName] = t;
        throw new ArgumentException("no UI class named " + fullName);
    }

    /// <summary>Calls a static method of the hot-update assembly by name, as the client does, and returns its result; null if it is not loaded.</summary>
    internal static object CallHotFix(string typeName, string method)
    {
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            var m = asm.GetType(typeName)?.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) return m.Invoke(null, null);
        }
        return null;
    }

    /// <summary>Makes the handler on a blank node (a new root for a panel, a child of parent for a list item), binds it and starts it.</summary>
    internal static UiHandler Build(Type type, GameObject parent, object param, UiHandler owner, GameObject node = null)
    {
        var h = (UiHandler)Activator.CreateInstance(type, true);
        var root = node ?? (parent == null ? new GameObject(type.Name) : new GameObject(type.Name, parent.transform));
        h.gameObject = root;
        root.AddComponent<UiHandlerNode>().Handler = h;
        h.mParam = param;
        if (node == null) { h.Owner = owner; owner?.Childs.Add(h); } // a bound part closes with its owner's node instead
        if (h is WidgetHandler w) Instance.Panels.Add(w);
        Bind(h, root);
        h.Start();
        foreach (var toggles in root.GetComponentsInChildren<UIToggles>(true)) toggles.Begin();
        var update = type.GetMethod("OnUpdate", BindingFlags.Instance | BindingFlags.NonPublic);
        if (!h.IsClosed && update.DeclaringType != typeof(UiHandler))
            ClientHost.AddFrameAction(h.UpdateAction = h.Update);
        return h;
    }

    static void Bind(UiHandler h, GameObject root)
    {
        for (var t = h.GetType(); t != typeof(UiHandler); t = t.BaseType)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var bind = f.GetCustomAttribute<UiBindAttribute>();
                var init = f.GetCustomAttribute<UiInitAttribute>();
                if (bind == null && init == null) continue;
                var name = init?.Path ?? bind.Name ?? f.Name;
                var key = t.Name + "/" + name;
                var at = root.transform;
                // An animation event sits under the node whose name it extends ("X" holds "X事件"), so showing X plays it.
                if (f.FieldType == typeof(UIAnimEvent))
                    foreach (var c in root.transform.Children)
                        if (name != c.name && name.StartsWith(c.name) && (at == root.transform || c.name.Length > at.name.Length)) at = c;
                if (Prefabs().Parents.TryGetValue(key, out var slot)) at = at.Find(slot);
                var node = at.Find(name).gameObject;
                if (Prefabs().Buttons.TryGetValue(key, out var buttons))
                    foreach (var button in buttons) node.transform.Find(button).gameObject.AddComponent<UIBtn>();
                var value = Make(f.FieldType, node, h);
                if (value is UIText text && text.text == null && Prefabs().Texts.TryGetValue(key, out var laid)) text.text = laid;
                if (value is UIToggles group && Prefabs().Defaults.TryGetValue(key, out var press)) group.DefaulftPress = press;
                f.SetValue(h, value);
            }
        }
    }

    /// <summary>What a prefab lays out that the code reads without binding it (data/prefabs.json, keys "Class/node"): the
    /// text of a node (some are read as formats), the buttons a node holds (by name), the slot node a bound node sits in,
    /// and the button a toggle group presses once its page has started.</summary>
    public class PrefabLayout
    {
        public Dictionary<string, string> Texts = new Dictionary<string, string>();
        public Dictionary<string, string[]> Buttons = new Dictionary<string, string[]>();
        public Dictionary<string, string> Parents = new Dictionary<string, string>();
        public Dictionary<string, string> Defaults = new Dictionary<string, string>();
    }
    static PrefabLayout sPrefabs;

    static PrefabLayout Prefabs()
    {
        if (sPrefabs == null)
        {
            var path = ClientHost.DataPath("prefabs.json");
            sPrefabs = System.IO.File.Exists(path) ? System.Text.Json.JsonSerializer.Deserialize<PrefabLayout>(System.IO.File.ReadAllText(path), new System.Text.Json.JsonSerializerOptions { IncludeFields = true }) : new PrefabLayout();
        }
        return sPrefabs;
    }

    static object Make(Type ft, GameObject node, UiHandler owner)
    {
        if (ft == typeof(GameObject)) return node;
        if (ft.IsArray)
        {
            // A bound array field gets three elements in a blank prefab.
            var arr = Array.CreateInstance(ft.GetElementType(), 3);
            for (var i = 0; i < 3; i++) arr.SetValue(Make(ft.GetElementType(), node.transform.Find(i.ToString()).gameObject, owner), i);
            return arr;
        }
        if (typeof(UiHandler).IsAssignableFrom(ft))
            return ft.IsAbstract ? null : Build(ft, null, null, owner, node);
        if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
            return node.Find(ft) ?? node.AddComponent(ft);
        return null;
    }
}
