/*
 * Stand-in for the sign-in service of the account platform (not available here). It signs in
 * against the cloud sync service itself, through that service's Logon operation at the address
 * CloudServiceChannelFactory gives, and keeps the signed-in state for the life of the process.
 */
using System;
using System.ComponentModel.Composition;
using System.ServiceModel;
using System.Threading.Tasks;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.CloudSync.Interface.Data;

namespace Telerik.JustCode.Services
{
    [Export(typeof(IAuthenticationService))]
    public class AuthenticationService : IAuthenticationService
    {
        private readonly object sync = new object();
        private AuthenticationState savedState = new AuthenticationState();

        public AuthenticationState GetSavedUserAuthenticationState()
        {
            lock (this.sync)
            {
                return this.savedState;
            }
        }

        public Task<AuthenticationResult> AuthenticateAsync(string mail, string password)
        {
            return Task.Run(() => this.Authenticate(mail, password));
        }

        private AuthenticationResult Authenticate(string mail, string password)
        {
            LogonResponse response;
            var channelFactory = CloudServiceChannelFactory.CreateChannelFactory();
            try
            {
                var service = channelFactory.CreateChannel(new EndpointAddress(CloudServiceChannelFactory.WebServiceAddress));
#pragma warning disable 618 // the cloud service's own sign-in
                response = service.Logon(mail, password);
#pragma warning restore 618
                channelFactory.Close();
            }
            catch (CommunicationException)
            {
                channelFactory.Abort();
                return new AuthenticationResult(AuthenticationResultEnum.Offline, null);
            }
            catch (TimeoutException)
            {
                channelFactory.Abort();
                return new AuthenticationResult(AuthenticationResultEnum.Offline, null);
            }

            if (response.Result != OperationResult.Success)
            {
                return new AuthenticationResult(AuthenticationResultEnum.MailOrPasswordBad, null);
            }

            var state = new AuthenticationState(mail, response.AuthenticationToken.Token);
            lock (this.sync)
            {
                this.savedState = state;
            }

            return new AuthenticationResult(AuthenticationResultEnum.Success, state);
        }
    }
}
