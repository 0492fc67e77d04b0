// Stand-in for the game client's input and screen: taps, typing and a text dump of the open panels, for the host program and tests.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UiDriver
{
    /// <summary>
    /// Taps the active node with that name in the open panels (newest first): its button, toggle or click handler.
    /// "Panel/Node" looks only in the newest panel of that class; "Node#2" takes the third match. False if nothing answered.
    /// </summary>
    public static bool Tap(string nodeName)
    {
        var node = FindNode(nodeName, go => go.Find<UIBtn>() != null || go.Find<UIMono>() != null || go.Find<UIAnimEvent>() != null);
        if (node == null) return false;
        var btn = node.Find<UIBtn>();
        if (btn != null) return btn.Click();
        var mono = node.Find<UIMono>();
        if (mono != null) { mono.OnClick?.Invoke(new PointerEventData()); return true; }
        node.Find<UIAnimEvent>().IntAct?.Invoke(0);
        return true;
    }

    /// <summary>Types text into the active input field with that name; false if none or read-only.</summary>
    public static bool Type(string nodeName, string text)
    {
        var input = FindNode(nodeName, go => go.Find<InputField>() != null)?.Find<InputField>();
        if (input == null || input.readOnly) return false;
        input.text = text;
        return true;
    }

    /// <summary>The back key on the newest panel.</summary>
    public static bool Back()
    {
        var panels = GameUi.Instance.Panels;
        return panels.Count > 0 && panels[panels.Count - 1].Back();
    }

    /// <summary>Tips, message boxes and links shown since the last call.</summary>
    public static List<string> TakeTips()
    {
        var tips = new List<string>(GameUi.Tips);
        GameUi.Tips.Clear();
        return tips;
    }

    /// <summary>Every open panel (oldest first) and its nodes with text, image and state, indented; hidden nodes are not opened.</summary>
    public static string Dump()
    {
        var sb = new StringBuilder();
        foreach (var p in GameUi.Instance.Panels) DumpNode(sb, p.gameObject, 0);
        return sb.ToString();
    }

    static void DumpNode(StringBuilder sb, GameObject go, int depth)
    {
        sb.Append(' ', depth * 2).Append(go.name);
        foreach (var c in go.Comps)
        {
            switch (c)
            {
                case UiHandlerNode h: sb.Append(" <").Append(h.Handler.GetType().Name).Append('>'); break;
                case UIText t when t.text != null: sb.Append(" \"").Append(t.text).Append('"'); break;
                case UIImage i when i.Url != null: sb.Append(" img=").Append(i.Url); break;
                case InputField f: sb.Append(" input=\"").Append(f.text).Append(f.readOnly ? "\" readonly" : "\""); break;
                case UIBtn b: sb.Append(b.IsValid && b.State != UIBtn.EState.Disable && b.State != UIBtn.EState.NotActive ? " [btn]" : " [btn off]"); break;
                case UIToggles g when g.ToggledName != null: sb.Append(" toggled=").Append(g.ToggledName); break;
                case UIMono _: sb.Append(" [tap]"); break;
                case UIAnimEvent _: sb.Append(" [anim]"); break;
            }
        }
        if (!go.activeSelf) { sb.Append(" (hidden)\n"); return; }
        sb.Append('\n');
        foreach (var child in go.transform.Children) DumpNode(sb, child.gameObject, depth + 1);
    }

    static GameObject FindNode(string path, Func<GameObject, bool> wanted)
    {
        var index = 0;
        var hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out index)) path = path.Substring(0, hash);
        var panels = new List<WidgetHandler>(GameUi.Instance.Panels);
        panels.Reverse();
        var slash = path.IndexOf('/');
        if (slash > 0)
        {
            var panel = panels.Find(p => p.GetType().Name == path.Substring(0, slash));
            if (panel != null) { panels = new List<WidgetHandler> { panel }; path = path.Substring(slash + 1); }
        }
        var found = new List<GameObject>();
        foreach (var p in panels) Collect(p.gameObject, path, wanted, found);
        return index < found.Count ? found[index] : null;
    }

    static void Collect(GameObject go, string name, Func<GameObject, bool> wanted, List<GameObject> found)
    {
        if (!go.activeSelf) return;
        if (go.name == name && wanted(go)) found.Add(go);
        foreach (var child in go.transform.Children) Collect(child.gameObject, name, wanted, found);
    }
}
