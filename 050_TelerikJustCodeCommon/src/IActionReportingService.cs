/*
 * WCF contract with a single one-way Report call, so callers get no reply or fault.
 */
using System.ServiceModel;

namespace Telerik.JustCode.Common
{
	[ServiceContract]
	public interface IActionReportingService
	{
		[OperationContract(IsOneWay = true)]
		void Report(string action, string data);
	}
}
