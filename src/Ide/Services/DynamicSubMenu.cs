using System.Windows.Media;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A menu that stands as an entry of a parent menu. It has a caption, a short caption for
    /// narrow places, an identifier and a background colour.
    /// </summary>
    public abstract class DynamicSubMenu : DynamicMenu
    {
        protected DynamicSubMenu(string identifier, string shortCaption, string caption, DynamicMenu parent, DynamicMenuEntryLocation location)
        {
            this.Identifier = identifier;
            this.ShortCaption = shortCaption;
            this.Caption = caption;
            this.Parent = parent;
            this.Location = location;
        }

        public string Identifier { get; private set; }

        public string ShortCaption { get; private set; }

        public string Caption { get; private set; }

        public DynamicMenu Parent { get; private set; }

        public DynamicMenuEntryLocation Location { get; private set; }

        public Color Background { get; set; }
    }
}
