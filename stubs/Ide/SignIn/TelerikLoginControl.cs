/*
 * Stand-in for the sign-in control of the maker's account UI, which is not available here: a mail box
 * and a password box over a TelerikLoginViewModel, its DataContext.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.JustCode.UserInterface.Dialogs
{
    public class TelerikLoginControl : UserControl
    {
        public TelerikLoginControl()
        {
            var mail = new TextBox();
            mail.SetBinding(TextBox.TextProperty, new Binding("UserEmail") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var password = new PasswordBox();
            password.PasswordChanged += (sender, e) =>
            {
                var model = this.DataContext as TelerikLoginViewModel;
                if (model != null)
                {
                    model.Password = password.Password;
                }
            };

            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = "Email" });
            panel.Children.Add(mail);
            panel.Children.Add(new TextBlock { Text = "Password" });
            panel.Children.Add(password);
            this.Content = panel;
        }
    }
}
