/*
 * Names the visual styles a code marker can take and provides shared instances for the known ones.
 * Identity is by name: the typed Equals compares Name strings, so a separately built instance
 * named "Error" matches CodeMarkerAppearance.Error. The extension methods sort styles into kinds
 * such as error, warning, dead code and hint by testing against the shared instances.
 * CodeMarkerGroup uses IsErrorOrWarning to choose its OnlyInOpenFiles default.
 */
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Represents the appearances of code markers.
    /// </summary>
    [DataContract]
    public class CodeMarkerAppearance : System.IEquatable<CodeMarkerAppearance>
    {
        /// <summary>
        /// Gets teh error appearance.
        /// </summary>
        public static readonly CodeMarkerAppearance Error = new CodeMarkerAppearance("Error");
        
        /// <summary>
        /// Gets teh warning appearance.
        /// </summary>
        public static readonly CodeMarkerAppearance Warning = new CodeMarkerAppearance("Warning");

        /// <summary>
        /// Gets teh error appearance.
        /// </summary>
        public static readonly CodeMarkerAppearance DeadCodeError = new CodeMarkerAppearance("DeadCodeError");

        /// <summary>
        /// Gets teh warning appearance for dead code. 
        /// (Not entirely unlike dead code)
        /// </summary>
        public static readonly CodeMarkerAppearance DeadCodeWarning = new CodeMarkerAppearance("DeadCodeWarning");

        /// <summary>
        /// Gets the hint appearance.
        /// </summary>
        public static readonly CodeMarkerAppearance Hint = new CodeMarkerAppearance("Hint");

        /// <summary>
        /// Gets the Color Hint appearance.
        /// </summary>
        public static readonly CodeMarkerAppearance ColorHint = new CodeMarkerAppearance("ColorHint");
        
        /// <summary>
        /// Gets the up arrow appearance.
        /// </summary>
        public static readonly CodeMarkerAppearance UpArrow = new CodeMarkerAppearance("UpArrow");
        
        /// <summary>
        /// Gets the down arrow appearance.
        /// </summary>
        public static readonly CodeMarkerAppearance DownArrow = new CodeMarkerAppearance("DownArrow");
        
        /// <summary>
        /// Gets the outlining region appearance.
        /// </summary>
        public static readonly CodeMarkerAppearance OutliningRegion = new CodeMarkerAppearance("OutliningRegion");

        /// <summary>
        /// Gets the tooltip appearance.
        /// </summary>
        public static readonly CodeMarkerAppearance Tooltip = new CodeMarkerAppearance("Tooltip");

        /// <summary>
        /// Gets the cyclomatic complexity appearance.
        /// </summary>
        public static readonly CodeMarkerAppearance CyclomaticComplexity = new CodeMarkerAppearance("CyclomaticComplexity");

        /// <summary>
        /// Constructs a new code marker appearance with the specified <paramref name="name"/>.
        /// </summary>
        /// <param name="name">The appearance name.</param>
        public CodeMarkerAppearance(string name)
        {
            // The name alone defines the appearance, so an instance built with one of the shared
            // names behaves as that shared style in every check below.
            this.Name = name;
        }

        /// <summary>
        /// Gets the name of the appearance.
        /// </summary>
        [DataMember]
        public string Name
        {
            // The private setter fixes the name after construction. The data contract serializer
            // can still restore it on deserialization.
            get; private set;
        }

        /// <summary>
        /// Determines whether the current <see cref="CodeMarkerAppearance"/> is equal to another <see cref="CodeMarkerAppearance"/>.
        /// </summary>
        public bool Equals(CodeMarkerAppearance other)
        {
            // Ordinal, case-sensitive comparison, so "error" does not match Error.
            return this.Name.Equals(other.Name);
        }

        /// <summary>
        /// Returns a hash code based on the appearance name.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }
    }

    public static class CodeMarkerAppearanceExtensions
    {
        /// <summary>
        /// Gets whether the appearance is "error".
        /// </summary>
        public static bool IsError(this CodeMarkerAppearance appearance)
        {
            // Dead-code errors count as errors, so IsErrorOrWarning includes them too.
            return appearance.Equals(CodeMarkerAppearance.Error) 
                || appearance.Equals(CodeMarkerAppearance.DeadCodeError);
        }

        /// <summary>
        /// Gets whether the appearance is "warning".
        /// </summary>
        public static bool IsWarning(this CodeMarkerAppearance appearance)
        {
            // Dead-code warnings likewise count as warnings.
            return appearance.Equals(CodeMarkerAppearance.Warning) 
                || appearance.Equals(CodeMarkerAppearance.DeadCodeWarning);
        }

        public static bool IsDeadCodeErrorOrWarning(this CodeMarkerAppearance appearance)
        {
            // Cuts across the error and warning split and selects both dead-code styles.
            return appearance.Equals(CodeMarkerAppearance.DeadCodeWarning)
                || appearance.Equals(CodeMarkerAppearance.DeadCodeError);
        }

        /// <summary>
        /// Gets whether the appearance is "hint" or "color hint".
        /// </summary>
        public static bool IsHint(this CodeMarkerAppearance appearance)
        {
            // ColorHint counts as a hint.
            return appearance.Equals(CodeMarkerAppearance.Hint) 
                || appearance.Equals(CodeMarkerAppearance.ColorHint);
        }

        /// <summary>
        /// Gets whether the appearance is "error" or "warning".
        /// </summary>
        public static bool IsErrorOrWarning(this CodeMarkerAppearance appearance)
        {
            // True for Error, Warning, DeadCodeError and DeadCodeWarning. CodeMarkerGroup shows
            // groups with any other appearance only in open files by default.
            return appearance.IsError() || appearance.IsWarning();
        }

        public static bool IsTooltip(this CodeMarkerAppearance appearance)
        {
            // Matches only the style named Tooltip.
            return appearance.Equals(CodeMarkerAppearance.Tooltip);
        }

		/// <summary>
		/// Gets whether the appearance is "cyclomatic complexity".
		/// </summary>
		public static bool IsCyclomaticComplexity(this CodeMarkerAppearance appearance)
		{
			// Matches by name against the CyclomaticComplexity style, and no other style counts.
			return appearance.Equals(CodeMarkerAppearance.CyclomaticComplexity);
		}
    }
}
