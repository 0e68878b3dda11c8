/*
 * Stand-in for the sign-in service of the account platform (not available here): how a sign-in ended.
 */
namespace Telerik.JustCode.Services
{
    public enum AuthenticationResultEnum
    {
        Success,
        MailOrPasswordBad,
        Offline,
    }
}
