using System;
using System.Windows.Media;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders {
    /// <summary>
    /// Defines a format for tags in the editor.
    /// </summary>
    public class CodeFormatDefinition
    {
        public CodeFormatDefinition(string name)
        {
            Name = name;

        }

        /// <summary>
        /// Gets or sets the name of the <see cref="CodeFormatDefinition"/>.
        /// </summary>
        /// <value>
        /// The name of the definition.
        /// </value>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the color applied to the foreground.
        /// </summary>
        /// <value>
        /// A <see cref="Color"/> representing the foreground color.
        /// </value>
        public Nullable<Color> ForegroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the color applied to the background.
        /// </summary>
        /// <value>
        /// A <see cref="Color"/> representing the background color.
        /// </value>
        public Nullable<Color> BackgroundColor
        {
            get;
            set;
        }
    }
}
