namespace Telerik.JustCode.Settings.UI
{
    public static class PageKeys
    {
        /// <summary>
        /// The key of the per-language options page of code markers: the language name followed by the page key
        /// (as in "C#CodeTemplates"); the page key alone when there is no language.
        /// </summary>
        public static string GetCodeMarkerPageKey(string pageKey, string language)
        {
            return string.IsNullOrEmpty(language) ? pageKey : language + pageKey;
        }
    }
}
