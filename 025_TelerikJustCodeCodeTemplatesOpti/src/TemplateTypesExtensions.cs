/*
 * Turns TemplateTypes values into display strings held in public static readonly fields, via the
 * AsString extension method.
 */
namespace Telerik.JustCode.CodeTemplates.Options
{
    public static class TemplateTypesExtensions
    {
        public static readonly string SurroundTemplateType = "Surround with";
        public static readonly string InsertTemplateType = "Insert";
        public static readonly string FileTemplateType = "File";
        public static readonly string MultiFileTemplateType = "Multi-File";

        public static string AsString(this TemplateTypes type)
        {
            switch (type)
            {
                case TemplateTypes.File:
                    return FileTemplateType;
                case TemplateTypes.Insert:
                    return InsertTemplateType;
                case TemplateTypes.MultiFile:
                    return MultiFileTemplateType;
                case TemplateTypes.Surround:
                    return SurroundTemplateType;
                // None, and any integer cast to TemplateTypes outside its named values, lands here
                // and returns an empty string instead of throwing.
                default:
                    return string.Empty;
            }
        }
    }
}
