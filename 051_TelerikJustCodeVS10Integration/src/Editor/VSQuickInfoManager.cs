/*
 * Single shared holder of the quick-info broker, used to close every quick-info popup open on a
 * given text view.
 */
namespace Telerik.JustCode.VS10Integration.Editor
{
    using Microsoft.VisualStudio.Language.Intellisense;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Editor;

    public class VSQuickInfoManager
    {
        /// <summary>
        /// Created eagerly when the type is first used, so Instance always returns this one object.
        /// </summary>
        private static readonly VSQuickInfoManager instance = new VSQuickInfoManager();

        public IQuickInfoBroker QuickInfoBroker { get; set; }

        public static VSQuickInfoManager Instance
        {
            get
            {
                return instance;
            }
        }

        public bool DisableVSQuickInfoPopup { get; set; }

        public void DismissVSQuickInfoSessions(ITextView textView)
        {
            // Nothing is dismissed until a broker has been assigned.
            if (this.QuickInfoBroker != null)
            {
                foreach (IQuickInfoSession session in this.QuickInfoBroker.GetSessions(textView))
                {
                    this.DismissSafely(session);
                }
            }
        }

        /// <summary>
        /// Exceptions from Dismiss are swallowed so that one failing session does not stop the loop
        /// from dismissing the rest.
        /// </summary>
        private void DismissSafely(IQuickInfoSession session)
        {
            try
            {
                session.Dismiss();
            }
            catch
            {
            }
        }

    }
}
