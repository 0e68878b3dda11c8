/*
 * Holds the string keys the editor extensions use to store and look up their objects in a view's
 * property bag, and the names the mouse and keyboard providers register under.
 */
namespace Telerik.JustCode.VS10Integration.EditorService.EditorExtensions
{
    internal static class EditorExtensionsNames
    {
        internal const string KeyboardEventsPropertyName = "JustCodeKeyboardEvents";
        internal const string MouseEventsPropertyName = "JustCodeMouseEvents";
        internal const string MouseProviderName = "JustCodeMouseProcessor";
        internal const string KeyboardProviderName = "JustCodeKeyboardProcessor";
        internal const string CodeCompleteBrokerPropertyName = "JustCodeCodeCompleteBroker";
        public static readonly string OpenFileViewPropertyName = "JustCodeOpenFileView";
    }
}
