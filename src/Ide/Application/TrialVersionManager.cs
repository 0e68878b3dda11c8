namespace Telerik.JustCode.Application
{
    /// <summary>
    /// The licence and trial check the package runs at startup. No licence can be obtained or
    /// entered here and no trial period is recorded, so the check cannot be satisfied: the product
    /// counts as expired. The package then shows the expiry notice and never hands itself to the
    /// application, which therefore does not start. No key, date or setting changes these answers.
    /// </summary>
    public static class TrialVersionManager
    {
        public static bool IsExpired()
        {
            return true;
        }

        public static bool WillExpireSoon()
        {
            return true;
        }
    }
}
