/*
 * A case-insensitive, precompiled pattern that matches a reference path tag whose quoted path ends
 * in .js.
 */
using System.Text.RegularExpressions;

namespace Telerik.JustCode.CommonLanguageModel
{
    public static class RegularExpressions
    {
        public static readonly Regex JavaScriptReferences = new Regex(@"/* *<reference path=[""'][^'""]*[.]js['""]\s*/>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
