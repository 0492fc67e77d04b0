// The host's part: sets up the stand-in client and server, calls the hot-update entry points in the
// order the game client does at login, then plays a player's actions read from standard input.
using System;
using System.IO;
using HotFix_Project.Activity;
using HotFix_Project.Manager;
using HfRequestManager = HotFix_Project.Hf_RequestManager.Hf_RequestManager;
using HeadManager = HotFix_Project.Hf_PageHead.Hf_PageHead;

public static class Program
{
    const string Usage = "usage: tap <node> | type <node> <text> | wait <seconds> | show | quit";

    public static int Main(string[] args)
    {
        Boot(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data"));
        Console.WriteLine(UiDriver.Dump());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Play(line, Console.Out))
                break;
        }
        Shutdown();
        return 0;
    }

    /// <summary>Starts a run: stand-ins from the data folder, then the login entry points.</summary>
    public static void Boot(string dataDir)
    {
        Shutdown();
        ClientHost.Setup(dataDir);
        Hf_ActivityManager.Init();
        Hf_ActivityManager.ReadTables();
        HfRequestManager.InitRequestManager();
        HfRequestManager.RequestHfActivityData();
        ClientHost.RunUntilIdle();
        GameUi.Instance.CreatePanel<PageHome>();
        GameUi.Instance.CreatePanel<PageHead>();
        HeadManager.RefreshActivity();
        Hf_PageHome.ILRefreshActivity();
        GameCore.Instance.CurrentState = eGameState.MainCity;
        Hf_ActivityManager.Instance.VIPDays = PlayerManager.Instance.VipDays;
        Hf_ActivityManager.Instance.SVIPDays = PlayerManager.Instance.SVipDays;
        HotFix_Project.ActivityUtils.IsLoginState = true;
        Hf_ActivityManager.InitAdvertisement();
        ClientHost.AddFrameAction(Hf_ActivityManager.Update);
        ClientHost.RunFrame();
    }

    /// <summary>The host's shutdown.</summary>
    public static void Shutdown()
    {
        ClientHost.RemoveFrameAction(Hf_ActivityManager.Update);
        Hf_ActivityManager.Dispose();
        HfRequestManager.Dispose();
        HeadManager.Destroy();
        Hf_PageHome.ILOnClose();
    }

    /// <summary>Plays one input line; false on quit.</summary>
    public static bool Play(string line, TextWriter output)
    {
        // Node names hold spaces ("关闭 节点"): a node is the rest of the line, or all but the typed word.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        var rest = words.Length == 2 ? words[1].Trim() : "";
        var cut = rest.LastIndexOf(' ');
        switch (words[0])
        {
            case "tap" when rest != "":
                output.WriteLine(UiDriver.Tap(rest) ? "tapped " + rest : "no node " + rest);
                ClientHost.Pass(1);
                return true;
            case "type" when cut > 0:
                var node = rest.Substring(0, cut).TrimEnd();
                output.WriteLine(UiDriver.Type(node, rest.Substring(cut + 1)) ? "typed into " + node : "no input " + node);
                return true;
            case "wait" when double.TryParse(rest, out var seconds):
                ClientHost.Pass(seconds);
                output.WriteLine("now " + ClientHost.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                return true;
            case "show" when rest == "":
                output.WriteLine(UiDriver.Dump());
                foreach (var tip in UiDriver.TakeTips())
                    output.WriteLine("tip: " + tip);
                return true;
            case "quit" when rest == "":
                return false;
        }
        output.WriteLine(Usage);
        return true;
    }
}
