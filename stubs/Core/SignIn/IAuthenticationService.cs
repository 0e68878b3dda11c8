/*
 * Stand-in for the sign-in service of the account platform (not available here): the members the
 * cloud sync client calls.
 */
using System.Threading.Tasks;

namespace Telerik.JustCode.Services
{
    public interface IAuthenticationService
    {
        /// <summary>
        /// The state of the last successful sign-in; an empty state (no mail, no token) before any.
        /// </summary>
        AuthenticationState GetSavedUserAuthenticationState();

        Task<AuthenticationResult> AuthenticateAsync(string mail, string password);
    }
}
