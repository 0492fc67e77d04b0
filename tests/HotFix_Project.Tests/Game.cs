// What every test file uses, named once here; the helpers of Game below are called unqualified.
global using System;
global using System.Linq;
global using System.Text.Json.Nodes;
global using HotFix_Project.Activity;
global using HotFix_Project.Manager;
global using Xunit;
global using static HotFix_Project.Tests.Game;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ProtoMsg;
using UnityEngine;

// Every test starts the program afresh in this process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: HotFix_Project.Tests.RemovePatchedData]

namespace HotFix_Project.Tests
{
    /// <summary>Starts the program the way the host example does, on the shipped data or a patched copy, and plays
    /// its pages as a player does: taps, the login pop-ups, and what their nodes show.</summary>
    public static class Game
    {
        public static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>The data copies PatchedData made for the running test.</summary>
        internal static readonly List<string> Copies = new List<string>();

        public static void Boot(string dataDir = null)
        {
            Program.Boot(dataDir ?? Data);
        }

        /// <summary>A copy of the shipped data with one JSON file (a path under data/) changed, for a run that needs another state.</summary>
        public static string PatchedData(string file, Action<JsonNode> patch) => PatchedData((file, patch));

        /// <summary>A copy of the shipped data with some JSON files changed, one patch after another.</summary>
        public static string PatchedData(params (string File, Action<JsonNode> Patch)[] patches)
        {
            var dir = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid().ToString("N"));
            Copies.Add(dir);
            foreach (var f in Directory.GetFiles(Data, "*", SearchOption.AllDirectories))
            {
                var to = Path.Combine(dir, Path.GetRelativePath(Data, f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            foreach (var (file, patch) in patches)
            {
                var path = Path.Combine(dir, file);
                var json = JsonNode.Parse(File.ReadAllText(path));
                patch(json);
                File.WriteAllText(path, json.ToJsonString());
            }
            return dir;
        }

        /// <summary>A part (module, activity, group) of the server state file, to patch it.</summary>
        public static JsonNode Part(JsonNode state, int module, int activity, int group) =>
            state["Parts"].AsArray().First(p => (int)p["Module"] == module && (int)p["Activity"] == activity && (int)p["Group"] == group);

        /// <summary>The game server's part of the player's state for that module, activity and group.</summary>
        public static GameServer.Part Part(int module, int activity, int group) => GameServer.PartOf(module, activity, group);

        /// <summary>Taps the node (as UiDriver.Tap finds it), asserting that it answered, then lets a second pass.</summary>
        public static void Tap(string node)
        {
            Assert.True(UiDriver.Tap(node), "tap " + node);
            ClientHost.Pass(1);
        }

        /// <summary>Taps the node and lets a second pass whether or not it answered; true if it did.</summary>
        public static bool TryTap(string node)
        {
            var done = UiDriver.Tap(node);
            ClientHost.Pass(1);
            return done;
        }

        /// <summary>The newest open panel of type T, or null.</summary>
        public static T Panel<T>() where T : WidgetHandler => GameUi.Instance.GetPanel<T>();

        /// <summary>Closes the login pop-up pages one after another until a page of type T is up.</summary>
        public static T Popup<T>() where T : WidgetHandler
        {
            for (int i = 0; i < 30 && Panel<T>() == null; i++)
            {
                Assert.True(UiDriver.Back());
                ClientHost.Pass(1);
            }
            return Assert.IsType<T>(Panel<T>());
        }

        /// <summary>Taps a tab button of the panel as a player does (it must be in the layout), then lets a second pass.</summary>
        public static void Toggle(UiHandler h, string button) => Tap(h.GetType().Name + "/" + button);

        /// <summary>The nodes of that name under the handler, nearest levels first.</summary>
        public static IEnumerable<GameObject> Nodes(UiHandler h, string name) =>
            h.gameObject.GetComponentsInChildren<Transform>(true).Where(t => t.name == name)
                .OrderBy(t => { int d = 0; for (var p = t; p != null; p = p.parent) d++; return d; }).Select(t => t.gameObject);

        /// <summary>The index-th node of that name under the handler, nearest levels first.</summary>
        public static GameObject Node(UiHandler h, string name, int index = 0) => Nodes(h, name).ElementAt(index);

        public static string Text(UiHandler h, string name, int index = 0) => Node(h, name, index).GetComponent<UIText>().text?.ToString();
        public static bool Shown(UiHandler h, string name, int index = 0) => Node(h, name, index).activeInHierarchy;
        public static bool CanTap(UiHandler h, string name, int index = 0) => Node(h, name, index).GetComponent<UIBtn>().Interactable;

        /// <summary>The node at that path under the handler: Transform.Find, each step a direct child.</summary>
        public static GameObject NodeAtPath(UiHandler h, string path) => h.gameObject.transform.Find(path).gameObject;

        public static string TextAtPath(UiHandler h, string path) => NodeAtPath(h, path).GetComponent<UIText>().text?.ToString();
        public static bool ShownAtPath(UiHandler h, string path) => NodeAtPath(h, path).activeInHierarchy;

        /// <summary>The list items of type T under the handler, in the order they were made.</summary>
        public static T[] Items<T>(UiHandler h) => h.gameObject.GetComponentsInChildren<UiHandlerNode>(true).Select(n => n.Handler).OfType<T>().ToArray();

        /// <summary>Sends the client the game server's component update for that module, activity and group, as the server does.</summary>
        public static void PushComponent(int module, int activity, int group, MsgGameComponent.MsgId kind, object msg) =>
            GameNet.Main.DeliverPush((int)MsgModule.MsgModuleGame, (int)MsgGameComponent.MsgId.MsgGameComponentSC_Component_Update, GameNet.ToBytes(new MsgGame_Update_PUSH
            {
                uiModuleID = (uint)module, uiActivityID = (uint)activity, uiGroupID = (uint)group, uiMsgID = (uint)kind, oData = GameNet.ToBytes(msg),
            }));

        /// <summary>How many of the item the game server says the player has.</summary>
        public static long Item(int id) => GameServer.Current.Player.Items.TryGetValue(id, out var n) ? n : 0;

        /// <summary>How many of the item the client's item manager shows.</summary>
        public static long ClientItem(int id) => ItemManager.Instance.GetItemCount(id);

        /// <summary>Whether a flash tip with that text showed since the tips were last taken (and takes them).</summary>
        public static bool Tipped(string text) => UiDriver.TakeTips().Contains("Flash: " + text);
    }

    /// <summary>Removes the data copies that PatchedData made, once each test has run.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class RemovePatchedDataAttribute : Xunit.Sdk.BeforeAfterTestAttribute
    {
        public override void After(MethodInfo methodUnderTest)
        {
            foreach (var dir in Game.Copies) Directory.Delete(dir, true);
            Game.Copies.Clear();
        }
    }
}
