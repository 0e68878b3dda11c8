/*
 * Stand-in for the sign-in service of the account platform (not available here): who is signed in
 * and the token the cloud service accepts for them.
 */
namespace Telerik.JustCode.Services
{
    public class AuthenticationState
    {
        public AuthenticationState()
        {
        }

        public AuthenticationState(string mail, string token)
        {
            this.Mail = mail;
            this.Token = token;
        }

        public string Mail { get; private set; }

        public string Token { get; private set; }
    }
}
