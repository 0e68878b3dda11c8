/*
 * Exports the user setting that remembers the fluent-syntax choice between dialog uses; it starts
 * as false.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.ComponentModel.Composition;
	using System.Runtime.Serialization;

	using Telerik.JustCode.Settings;
	using Telerik.JustCode.Settings.Options;

	[Export(typeof(IUserSettingsObject))]
	[DataContract(Namespace = "")]
	public class ArrangeMockSettings : IUserSettingsObject
	{
		[DataMember(EmitDefaultValue = false)]
		public BoolSettingsOption UseFluentSyntax = false;
	}
}
