/*
 * Code-behind for the dialog that confirms deleting a backup; its button handler closes the
 * hosting dialog window when one is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telerik.JustCode.CloudSync.Options
{
    /// <summary>
    /// Interaction logic for DeleteBackupDialog.xaml
    /// </summary>
    public partial class DeleteBackupDialog : UserControl
  {
    public DeleteBackupDialog()
    {
      InitializeComponent();
    }

      private void Button_Click( object sender, RoutedEventArgs e )
      {
          if ( DialogWindow != null )
              DialogWindow.Close();
      }
  }
}
