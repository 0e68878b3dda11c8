/*
 * Shows modal confirmation dialogs over the main window and reports whether the user confirmed.
 * AskForConfirmation builds the title, text and button labels for an overwrite or a delete, then
 * passes them to ShowConfirmDialog.
 */
using System;
using Telerik.JustCode.UserInterface.Dialogs;

namespace Telerik.JustCode.CloudSync.Options
{
    internal class ConfirmActionHelper
    {
        internal enum ConfirmationType
        {
            Overwrite,
            Delete
        }

        public static bool ShowConfirmDialog(IntPtr mainWindowHandle, ShowConfirmDialogData data)
        {
            var dialog = WpfHostWindow<MessageDialog>.CreateSingleBorderNoResizeWindow(mainWindowHandle);
            dialog.Title = data.Title; 
            dialog.View.Text = data.Text;
            dialog.View.ConfirmButtonText = data.ConfirmButtonText;
            dialog.View.CancelButtonText = data.CancelButtonText;
            // Reset before showing, so closing the window without a choice reads as null, which
            // the strict comparison below treats as not confirmed.
            dialog.WindowResult = null;

            dialog.ShowDialog();

            return dialog.WindowResult == true;
        }

        public static bool AskForConfirmation(ConfirmationType confirmationType, IntPtr mainWindowHandle)
        {
            var title = "JustCode Cloud Sync";
            string text = null;
            string confirmButtonText = "OK";
            string cancelButtonText = "CANCEL";

            // Any other confirmation type leaves the text null.
            if (confirmationType == ConfirmationType.Overwrite)
            {
                text = string.Format("You are about to overwrite an existing backup.{0}{1}", Environment.NewLine, "Continue?");
            }
            else if (confirmationType == ConfirmationType.Delete)
            {
                text = string.Format("You are about to delete a backup.{0}{1}", Environment.NewLine, "Continue?");
            }

            var data = new ShowConfirmDialogData(title, text, confirmButtonText, cancelButtonText);

            var result = ConfirmActionHelper.ShowConfirmDialog(mainWindowHandle, data);

            return result;
        }
    }
}
