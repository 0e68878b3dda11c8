/*
 * Fixed language names, kept as string constants, that tag text and code by language; All lazily
 * lists a set of them.
 */
using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    public class LanguageNames
    {
        /// <summary>
        /// These are const, so their values are copied into every calling assembly at compile time;
        /// after changing one, those callers must be rebuilt before they see the new value.
        /// </summary>
        public const string CSharp = "C#";
        public const string CSharpPreprocessor = "C# Preprocessor";
        public const string CSharpComment = "C# Comments";
        public const string VisualBasic = "VB.NET";
        public const string VisualBasicPreprocessor = "VisualBasic.Net Preprocessor";
        public const string VisualBasicComment = "VisualBasic.Net Comments";
        public const string JavaScript = "JavaScript";
        public const string JavaScriptComment = "JavaScript Comments";
        public const string Lua = "Lua";
        public const string LuaComment = "Lua Comments";
        public const string AspTags = "AspTags";
        public const string Xaml = "XAML";
        public const string XamlMarkup = "XAML Markup";
        public const string Text = "Text";
        public const string Xml = "XML";
        public const string Css = "CSS";
        public const string CssComment = "CSS Comments";
        public const string Less = "LESS";
        public const string Razor = "Razor";
        public const string Html = "HTML";
        public const string WebConfig = "web.config";
        public const string DotNetBinary = ".Net Binary";
        public const string DotNetStacktrace = ".Net Stacktrace";
        public const string TypeScript = "TypeScript";
        public const string TypeScriptComment = "TypeScript Comments";
        public const string None = "None";

        /// <summary>
        /// An iterator built with yield return: nothing runs until it is enumerated, and each
        /// enumeration starts again from CSharp. The names come in the order written here, ending
        /// with None, and comment and preprocessor names appear as separate entries from their base
        /// language.
        /// </summary>
        public static IEnumerable<string> All()
        {
            yield return CSharp;
            yield return CSharpPreprocessor;
            yield return CSharpComment;
            yield return VisualBasic;
            yield return VisualBasicPreprocessor;
            yield return VisualBasicComment;
            yield return JavaScript;
            yield return JavaScriptComment;
            yield return AspTags;
            yield return Xaml;
            yield return XamlMarkup;
            yield return Text;
            yield return Xml;
            yield return Css;
            yield return Less;
            yield return Razor;
            yield return Html;
            yield return WebConfig;
            yield return DotNetBinary;
            yield return None;
        }
    }
}
