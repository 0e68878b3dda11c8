namespace Telerik.JustCode.CodeTemplates.Options
{
    /// <summary>
    /// Defines the CodeTemplate types.
    /// </summary>
    public enum TemplateTypes
    {
        /// <summary>
        /// Not selected a suitable type.
        /// </summary>
        None,
        /// <summary>
        /// Insert type.
        /// </summary>
        Insert,
        /// <summary>
        /// Surround with type.
        /// </summary>
        Surround,
        /// <summary>
        /// When the selected code templated is being inserting new file into the solution
        /// </summary>
        File,
        /// <summary>
        /// When the selected code templated is being inserting new files into the solution
        /// </summary>
        MultiFile
    }
}
