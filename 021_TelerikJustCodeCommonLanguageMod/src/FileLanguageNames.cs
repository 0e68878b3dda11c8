/*
 * Display names of supported file languages, kept as string constants. The C#, VB.NET and
 * JavaScript values are the exact strings that GetStepID and GetGroupID test, so changing one
 * changes the ID prefixes those methods produce.
 */
namespace Telerik.JustCode.CommonLanguageModel
{
    public class FileLanguageNames
    {
        public const string CSharp = "C#";

        public const string VisualBasic = "VB.NET";

        public const string JavaScript = "JavaScript";

        public const string Lua = "Lua";

        public const string Asp = "ASP.Net";

        public const string Ashx = "ASP.Net ASHX/ASMX";

        public const string Xaml = "XAML";

        public const string Css = "CSS";

        public const string Less = "LESS";

        public const string Razor = "Razor";

        public const string WebConfig = "web.config";

        public const string Resx = "RESX";
    }
}
