/*
 * Placeholder that is selected before the user picks any option. It passes null for every base
 * argument. Its Preview shows a hint when previews are enabled and returns null otherwise.
 */
namespace Telerik.JustCode.Formatter.Configuration
{
    public class DummyCodeStyleOptionViewModel : CodeStyleOptionViewModel<int>
    {
        private readonly bool showPreview;

        public DummyCodeStyleOptionViewModel(bool showPreview)
            : base(null, null, null, null)
        {
            this.showPreview = showPreview;
        }

        public string Preview
        {
            get
            {
                if (!showPreview)
                {
                    return null;
                }

                return "Selecting an option will show code preview here.";
            }
        }
    }
}
