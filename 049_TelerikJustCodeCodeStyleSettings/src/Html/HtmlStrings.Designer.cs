using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Telerik.JustCode.CodeStyleSettings.Html
{
    [CompilerGenerated]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class HtmlStrings
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal HtmlStrings()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("Telerik.JustCode.CodeStyleSettings.Html.HtmlStrings", typeof(HtmlStrings).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        internal static string AlignByFirstAttributeDeselectedPreview
        {
            get
            {
                return ResourceManager.GetString("AlignByFirstAttributeDeselectedPreview", resourceCulture);
            }
        }

        internal static string AlignByFirstAttributeSelectedPreview
        {
            get
            {
                return ResourceManager.GetString("AlignByFirstAttributeSelectedPreview", resourceCulture);
            }
        }

        internal static string AttributesFormattingOptionDeselectedPreview
        {
            get
            {
                return ResourceManager.GetString("AttributesFormattingOptionDeselectedPreview", resourceCulture);
            }
        }

        internal static string AttributesFormattingOptionSelectedPreview
        {
            get
            {
                return ResourceManager.GetString("AttributesFormattingOptionSelectedPreview", resourceCulture);
            }
        }
    }
}
