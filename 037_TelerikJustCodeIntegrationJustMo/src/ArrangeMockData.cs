/*
 * Carries the members offered for arranging and the fluent-syntax choice between engine and dialog
 * as serializable data.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	using Telerik.JustCode.CommonLanguageModel;

	[DataContract]
	public class ArrangeMockData : ContinuableEngineDataBase
	{
		[DataMember]
		public List<MemberData> Members { get; set; }

		[DataMember]
		public bool UseFluentSyntax { get; set; }
	}
}
