/*
 * Stand-in for the context menu of the maker's WPF control suite, which is not available here. It is
 * attached to an element through RadContextMenu.ContextMenu, raises Opening before it shows (a
 * handled Opening keeps it closed) and tells which element of a type was right-clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Opening is raised only after the menu has opened, from OnOpened, and a handled Opening then
    /// closes it again, whereas the suite's menu raises Opening before it shows and a handled one
    /// keeps it from opening at all.
    /// </summary>
    public class RadContextMenu : ContextMenu
    {
        public static readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached(
            "ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu), new PropertyMetadata(null, OnContextMenuChanged));

        public static readonly RoutedEvent OpeningEvent = EventManager.RegisterRoutedEvent("Opening", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadContextMenu));

        private DependencyObject clickedElement;

        public event RadRoutedEventHandler Opening
        {
            add { this.AddHandler(OpeningEvent, value); }
            remove { this.RemoveHandler(OpeningEvent, value); }
        }

        public static RadContextMenu GetContextMenu(DependencyObject element)
        {
            return (RadContextMenu)element.GetValue(ContextMenuProperty);
        }

        public static void SetContextMenu(DependencyObject element, RadContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
        }

        public T GetClickedElement<T>() where T : DependencyObject
        {
            return this.clickedElement as T ?? this.clickedElement.ParentOfType<T>();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadMenuItem();
        }

        protected override void OnOpened(RoutedEventArgs e)
        {
            var target = this.PlacementTarget as UIElement;
            this.clickedElement = target == null ? null : target.InputHitTest(Mouse.GetPosition(target)) as DependencyObject;
            var args = new RadRoutedEventArgs(OpeningEvent, this);
            this.RaiseEvent(args);
            if (args.Handled)
            {
                this.IsOpen = false;
                return;
            }

            base.OnOpened(e);
        }

        private static void OnContextMenuChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = element as FrameworkElement;
            if (frameworkElement != null)
            {
                frameworkElement.ContextMenu = (ContextMenu)e.NewValue;
            }
        }
    }
}
