using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.VisualAids.ViewModels;

namespace Telerik.JustCode.UserInterface.VisualAids
{
    /// <summary>
    /// The visual aid that the editor shows under the caret: a small tag that opens its header, the menu of the
    /// visual aid's commands that can execute in the current selection context (sub-menus as entries), and runs
    /// the chosen one.
    /// </summary>
    public class VisualAid : ContentControl
    {
        private const double TagWidth = 12;
        private const double TagHeight = 4;

        private readonly Border tag = new Border { Background = Brushes.RoyalBlue, Cursor = Cursors.Hand };
        private ContextMenu header;

        // Opened by a click in keyboard mode or by a command: the header stays open when the mouse leaves it.
        private bool keyboardMode;

        public VisualAid()
        {
            this.Content = this.tag;
            this.tag.MouseEnter += (sender, e) =>
            {
                if (this.ShowHeaderOnMouseHover)
                {
                    this.ExpandRoot();
                }
            };
            this.tag.MouseLeftButtonUp += (sender, e) =>
            {
                this.ExpandRoot();
                if (this.EnableKeyboardModeOnHeaderMouseClick && this.header != null)
                {
                    this.keyboardMode = true;
                    ((MenuItem)this.header.Items[0]).Focus();
                }
            };
        }

        public event EventHandler HeaderOpened;

        public event EventHandler HeaderClosed;

        public VisualAidViewModel ViewModel { get; set; }

        public bool ShowVisualAidTag { get; set; }

        public bool ShowHeaderOnMouseHover { get; set; }

        public bool HideHeaderOnMouseLeave { get; set; }

        public bool EnableKeyboardModeOnHeaderMouseClick { get; set; }

        /// <summary>
        /// The header's menus open, and switch, when the mouse is over them: the menu does so itself, so these
        /// two keep the settings only.
        /// </summary>
        public bool ShowMenusOnMouseHover { get; set; }

        public bool SwitchMenusOnMouseHover { get; set; }

        public double VisualAidSize { get; set; }

        public double VisualAidTagWidth { get; set; }

        public bool UseColoredHeaders { get; set; }

        public bool UseSingleLetterHeaders { get; set; }

        public bool HoldCtrlKeyForTransparentMenus { get; set; }

        /// <summary>
        /// Closes the header and sizes and shows (or hides) the tag by the settings.
        /// </summary>
        public void InitializeVisualAid()
        {
            this.CollapseRoot();
            this.tag.Width = TagWidth * this.VisualAidTagWidth * this.VisualAidSize;
            this.tag.Height = TagHeight * this.VisualAidSize;
            this.tag.Visibility = this.ShowVisualAidTag ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Opens the header; nothing opens when no command of the visual aid can execute.
        /// </summary>
        public void ExpandRoot()
        {
            this.CollapseRoot();
            if (this.ViewModel == null)
            {
                return;
            }

            var menu = new ContextMenu { PlacementTarget = this.tag, Placement = PlacementMode.Bottom };
            this.Fill(menu.Items, VisualAidMenu.Instance);
            if (menu.Items.Count == 0)
            {
                return;
            }

            menu.Closed += this.OnHeaderClosed;
            menu.MouseLeave += (sender, e) =>
            {
                if (this.HideHeaderOnMouseLeave && !this.keyboardMode)
                {
                    this.CollapseRoot();
                }
            };
            menu.PreviewKeyDown += (sender, e) => this.SetTransparency(menu, e);
            menu.PreviewKeyUp += (sender, e) => this.SetTransparency(menu, e);
            this.header = menu;
            this.keyboardMode = false;
            menu.IsOpen = true;
            Raise(this.HeaderOpened, this);
        }

        /// <summary>
        /// Opens the header with the entry of the given caption (a sub-menu's) or identifier (a command's) open.
        /// </summary>
        public void ExpandRootAt(string headerCaption, string identifier)
        {
            this.ExpandRoot();
            if (this.header == null)
            {
                return;
            }

            this.keyboardMode = true;
            MenuItem item = this.header.Items.OfType<MenuItem>().FirstOrDefault(i => Caption(i.Tag) == headerCaption || Identifier(i.Tag) == identifier);
            if (item != null)
            {
                item.Focus();
                item.IsSubmenuOpen = item.HasItems;
            }
        }

        public void CollapseRoot()
        {
            if (this.header != null)
            {
                this.header.IsOpen = false;
            }
        }

        private void Fill(ItemCollection items, DynamicMenu menu)
        {
            foreach (object entry in this.ViewModel.GetEntries(menu))
            {
                var item = new MenuItem { Tag = entry };
                var subMenu = entry as DynamicSubMenu;
                if (subMenu != null)
                {
                    item.Header = this.UseSingleLetterHeaders ? subMenu.ShortCaption : subMenu.Caption;
                    if (this.UseColoredHeaders && subMenu.Background.A != 0)
                    {
                        item.Background = new SolidColorBrush(subMenu.Background);
                    }

                    this.Fill(item.Items, subMenu);
                }
                else
                {
                    var command = (JustCodeCommand)entry;
                    item.Header = command.Text;
                    item.Click += (sender, e) =>
                    {
                        this.CollapseRoot();
                        this.ViewModel.Execute(command);
                    };
                }

                items.Add(item);
            }
        }

        private void SetTransparency(ContextMenu menu, KeyEventArgs e)
        {
            if (this.HoldCtrlKeyForTransparentMenus && (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl))
            {
                menu.Opacity = e.IsDown ? 0.3 : 1;
            }
        }

        private void OnHeaderClosed(object sender, RoutedEventArgs e)
        {
            if (this.header == sender)
            {
                this.header = null;
            }

            Raise(this.HeaderClosed, this);
        }

        private static string Caption(object entry)
        {
            var subMenu = entry as DynamicSubMenu;
            return subMenu != null ? subMenu.Caption : null;
        }

        private static string Identifier(object entry)
        {
            var command = entry as JustCodeCommand;
            return command != null ? command.Identifier : null;
        }

        private static void Raise(EventHandler handler, object sender)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }
    }
}
