// Stand-in for namespaces of the game client and of third-party code (libx, LuaInterface, BrimeTor.EUI, StorySDK,
// ILRuntime) that the hot-update code names in `using` but takes nothing from: each only has to exist.
namespace ProtoMsg.Message { public static class NamespaceAnchor { } }
namespace MessageMsg { public static class NamespaceAnchor { } }
namespace UI { public static class NamespaceAnchor { } }
namespace View { public static class NamespaceAnchor { } }
namespace Framework { public static class NamespaceAnchor { } }
namespace Table { public static class NamespaceAnchor { } }
namespace TableTool { public static class NamespaceAnchor { } }
namespace libx { public static class NamespaceAnchor { } }
namespace LuaInterface { public static class NamespaceAnchor { } }
namespace BrimeTor.EUI { public static class NamespaceAnchor { } }
namespace StorySDK { public static class NamespaceAnchor { } }
namespace ILRuntime.Reflection { public static class NamespaceAnchor { } }
namespace Hotfix_RPC.Script { public static class NamespaceAnchor { } }
