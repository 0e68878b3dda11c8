/*
 * Shared values for the pipe service: name prefixes for its address and wait handles, the options
 * environment variable, a 134,217,728-byte object ceiling and a 90,000 ms wait-handle timeout.
 */
namespace Telerik.JustCode.CodeAnalysisService.Common
{
	public class EngineServiceConstants
	{
		public const string AddressPrefix = "net.pipe://localhost/JustCode/";
		public const string ServiceAvailableWaitHandlePrefix = "JustCode.Service.WaitHandle.Available";
		public const string ServiceLogEngineTraceWaitHandlePrefix = "JustCode.Service.WaitHandle.LogEngineTrace";

		public const string OptionsEnvironmentVariableName = "JUSTCODE_ANALYSIS_OPTIONS";
		public const int MaxObjectSize = 1024 * 1024 * 128; //128MB
		public const int WaitHandleTimeoutInMs = 90000; //90s
	}
}
