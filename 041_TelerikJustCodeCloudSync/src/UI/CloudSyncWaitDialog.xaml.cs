/*
 * Host dialog that shows sync pages inside the viewPlaceHolder frame, below a status line. Pages
 * are pushed with NavigateToPage and popped with GoBack. Before each navigation, the handler
 * copies the incoming page's custom title and color, or else its plain Title, into TextMessage and
 * TextColor. The control is its own DataContext, so its XAML binds directly to those two
 * properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using Telerik.JustCode.Common;
using Telerik.JustCode.UserInterface.Dialogs;
using System;
using System.ComponentModel;

namespace Telerik.JustCode.CloudSync.UI
{
    public partial class CloudSyncWaitDialog : HostedViewUserControl, INotifyPropertyChanged
    {
        private Brush textColor;
        /// <summary>
        /// TextMessage is a dependency property with a default text, so the status line has content
        /// before any page arrives.
        /// </summary>
        public static readonly DependencyProperty TextMessageProperty =
           DependencyProperty.Register("TextMessage", typeof(string), typeof(CloudSyncWaitDialog),
           new UIPropertyMetadata("Syncing JustCode settings..."));

        public event PropertyChangedEventHandler PropertyChanged;

        public override System.Drawing.Size DefaultSize
        {
            get { return new System.Drawing.Size(320, 240); }
        }

        public CloudSyncWaitDialog()
        {
            this.InitializeComponent();
            DataContext = this;
            this.Loaded += new System.Windows.RoutedEventHandler(Dialog_Loaded);            
            viewPlaceHolder.Navigating += new NavigatingCancelEventHandler(NavigatingHandler);
        }

        public void NavigateToPage(Page page)
        {
            viewPlaceHolder.Navigate(page);
        }

        private void NavigatingHandler(object sender, NavigatingCancelEventArgs e)
        {
            ICustomTitlePage customTitlePage = e.Content as ICustomTitlePage;
            // A custom title wins only when it is non-empty; an empty one, as the logon page gives
            // for unrecognized results, falls through to the page's Title.
            if (customTitlePage != null && !string.IsNullOrEmpty(customTitlePage.CustomTitle))
            {
                TextMessage = customTitlePage.CustomTitle;
                TextColor = customTitlePage.CustomTitleColor;
            }
            else
            {
                Page page = e.Content as Page;
                if (page != null && !string.IsNullOrEmpty(page.Title))
                {
                    // Only the text changes here, so TextColor keeps the color the last
                    // custom-title page set, or stays null if no such page has appeared.
                    TextMessage = page.Title;
                }
            }
        }

        public void GoBack()
        {
            // Frame.GoBack throws when the journal has no earlier page, so call this only after
            // navigating past at least one page.
            viewPlaceHolder.GoBack();
        }

        private void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting the title waits for Loaded; any exception is logged and swallowed, so
                // loading continues.
                Window.Title = "JustCode Settings Sync";
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public string TextMessage
        {
            get
            {
                return (string)this.GetValue(TextMessageProperty);
            }
            set
            {
                this.SetValue(TextMessageProperty, value);
            }
        }

        public Brush TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                if (textColor != value)
                {
                    textColor = value;
                    OnPropertyChanged("TextColor");
                }
            }
        }
    }
}
