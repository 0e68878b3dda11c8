/*
 * Immutable holder for the four strings of a confirm dialog: the title, the message and the labels
 * of the confirm and cancel buttons, set once and read through getters.
 */
namespace Telerik.JustCode.CloudSync.Options
{
    internal class ShowConfirmDialogData
    {
        private readonly string title;
        private readonly string text;
        private readonly string confirmButtonText;
        private readonly string cancelButtonText;

        /// <summary>
        /// No validation is done; null strings are stored as given.
        /// </summary>
        public ShowConfirmDialogData(string title, string text, string confirmButtonText, string cancelButtonText)
        {
            this.title = title;
            this.text = text;
            this.confirmButtonText = confirmButtonText;
            this.cancelButtonText = cancelButtonText;
        }

        public string Title
        {
            get { return this.title; }
        }

        public string Text
        {
            get { return this.text; }
        }

        public string ConfirmButtonText
        {
            get { return this.confirmButtonText; }
        }

        public string CancelButtonText
        {
            get { return this.cancelButtonText; }
        }
    }
}
