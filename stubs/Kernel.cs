// Stand-in for the HMI runtime's kernel API (logic, tags, service client): the runtime itself is
// not rebuilt; these are only the members that the screen logic and the example call.
using PHIFunctionLibrary.Libs;

namespace Kernel.Logic
{
    public interface ILogicalUnit
    {
    }

    public delegate void ScreenTagChangingHandler(string screenTag);

    public delegate void ScreenTagChangedHandler(string screenTag);

    /// <summary>
    /// The calls the runtime makes on any screen's logic.
    /// </summary>
    public interface IDocumentLogic
    {
        Graphics.IGDocumentWrapper Document { set; }
        void OnOpen(ILogicalUnit sender);
        void setScreenTag(string varName, Kernel.Tag.ScriptTagWrapper tag);
        Kernel.Tag.ScriptTagWrapper getScreenTag(string varName);
        object getScreenTagValue(string screenTagExpr);
        void RegisterOnScreenTagChanging(ScreenTagChangingHandler handler);
        void UnregisterOnScreenTagChanging(ScreenTagChangingHandler handler);
        void RegisterOnScreenTagChanged(ScreenTagChangedHandler handler);
        void UnregisterOnScreenTagChanged(ScreenTagChangedHandler handler);
    }
}

namespace Kernel.Tag
{
    public interface ITagProperty
    {
    }

    public class ScriptTagWrapper
    {
        public string _Name;
    }

    public static class ScreenTagItem
    {
        /// <summary>
        /// Plain stand-in: the runtime call is handed back as it is.
        /// </summary>
        public static object NormalizeRuntimeCall(string call)
        {
            return call;
        }
    }
}

namespace Kernel.AppClient
{
    public static class RunServiceClientHelper
    {
        /// <summary>
        /// Plain stand-in: no service client is started, one line names the one that would run.
        /// </summary>
        public static void RunServiceClient(string name)
        {
            SVApplications.Output("Running service client: " + name);
        }
    }
}
