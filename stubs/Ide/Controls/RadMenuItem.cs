/*
 * Stand-in for the menu item of the maker's WPF control suite, which is not available here. Its Click
 * carries the suite's routed event arguments.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadMenuItem : MenuItem
    {
        public static new readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadMenuItem));

        public new event RadRoutedEventHandler Click
        {
            add { this.AddHandler(ClickEvent, value); }
            remove { this.RemoveHandler(ClickEvent, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            this.RaiseEvent(new RadRoutedEventArgs(ClickEvent, this));
        }
    }
}
