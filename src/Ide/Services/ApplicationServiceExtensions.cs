using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The IDE's global services, asked for through the application.
    /// </summary>
    public static class ApplicationServiceExtensions
    {
        /// <summary>
        /// The IDE's service registered as TService, cast to T; null when there is none.
        /// </summary>
        public static T GetVSService<T, TService>(this IApplicationService applicationService) where T : class
        {
            return ServiceProvider.GlobalProvider.GetService(typeof(TService)) as T;
        }
    }
}
