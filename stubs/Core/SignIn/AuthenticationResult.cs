/*
 * Stand-in for the sign-in service of the account platform (not available here): the outcome of one
 * sign-in and, when it succeeded, the new state.
 */
namespace Telerik.JustCode.Services
{
    public class AuthenticationResult
    {
        public AuthenticationResult(AuthenticationResultEnum result, AuthenticationState state)
        {
            this.Result = result;
            this.State = state;
        }

        public AuthenticationResultEnum Result { get; private set; }

        public AuthenticationState State { get; private set; }

        public bool IsSuccessfull
        {
            get { return this.Result == AuthenticationResultEnum.Success; }
        }
    }
}
