namespace Telerik.JustCode.CodeTemplates.Options
{
    /// <summary>
    /// Specifies what options are available for a template, based on its scope.
    /// </summary>
    [System.Flags]
    public enum TemplateScopes
    {
        /// <summary>
        /// No valid scope.
        /// </summary>
        None = 0,

        /// <summary>
        /// For templates that can be applied inbetween file-level contructs "{ ... }".
        /// </summary>
        CompilationUnit = 1 << 0,

        /// <summary>
        /// For templates that can be applied inbetween classes, structs and interfaces "{ ... }".
        /// </summary>
        Type = 1 << 2,

        /// <summary>
        /// For templates that can be applied inbetween class/struct contructors, properties and etc. "{ ... }". 
        /// </summary>
        TypeMember = 1 << 3,

        /// <summary>
        /// For templates that can be applied inbetween Visual Basic modules "{ ... }".
        /// </summary>
        VBModule = 1 << 4,

        /// <summary>
        /// For templates that can be applied inbetween JavaScript function contructors "{ ... }".
        /// </summary>
        JSFunction = 1 << 5,

        /// <summary>
        /// For templates that can be applied inbetween JavaScript object literals "{ ... }".
        /// </summary>
        JSObjectInitializer = 1 << 6,

        /// <summary>
        /// For templates that can be applied inside HTML elements between the opening and closing tag "<tag>...</tag>".
        /// </summary>
        HtmlElementContent = 1 << 7,

        /// <summary>
        /// For templates that can be applied inside a single HTML tag "<tag attr="..."/>".
        /// </summary>
        HtmlTag = 1 << 8,

        /// <summary>
        /// For templates that can be applied inside CSS rules "{ ... }".
        /// </summary>
        Rule = 1 << 9,

        /// <summary>
        /// For templates that can be applied in every scope.
        /// </summary>
        All = CompilationUnit | Type | TypeMember | VBModule | JSFunction | JSObjectInitializer | HtmlElementContent | HtmlTag | Rule
    }
}
