/*
 * Static helpers for hot-fix code. The log methods prefix "ILRuntime:   " and forward to
 * DebugUtils, and the panel methods forward to GameUi.CreatePanel by panel name.
 */
using ILRuntime.Reflection;
using UnityEngine;

namespace HotFix_Project
{
    public class ILRuntimeUtils
    {
        private const string LogHead = "ILRuntime:   ";
        
        public static void Log(object log)
        {
            DebugUtils.Log(LogHead + log);
        }

        public static void LogWarning(object log)
        {
            DebugUtils.LogWarning(LogHead + log);
        }
        
        public static void LogError(object log)
        {
            DebugUtils.LogError(LogHead + log);
        }
        
        public static WidgetHandler CreatePanel<T>(object param = null, bool isTopCanvas = false)
        {
            // The panel name is the type's namespace-qualified name. For example,
            // Activity.PageActivityFirstRecharge becomes
            // "HotFix_Project.Activity.PageActivityFirstRecharge".
            return GameUi.Instance.CreatePanel(typeof(T).FullName, param, isTopCanvas);
        }

        public static WidgetHandler CreatePanel(string panelName, object param=null, bool isTopCanvas = false)
        {
            return GameUi.Instance.CreatePanel(panelName, param, isTopCanvas);
        }

        /// <summary>
        /// Same as CreatePanel(string), except that the returned handler is discarded.
        /// </summary>
        public static void ILCreatePanel(string panelName, object param = null, bool isTopCanvas = false)
        {
            GameUi.Instance.CreatePanel(panelName, param, isTopCanvas);
        }
    }
}
