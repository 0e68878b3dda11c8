/*
 * Carries the service's startup settings as a data contract and round-trips them through XML text.
 * ToEncodedString writes them with a DataContractSerializer into a string, and FromEncodedString
 * reads them back. Both methods build their own serializer for this single type, so the same
 * contract shape must be used on both sides.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using System.Xml;

namespace Telerik.JustCode.CodeAnalysisService.Common
{
	[DataContract]
	public class EngineServiceOptions
	{
		[DataMember]
		public Guid AddressGuid { get; set; }
		[DataMember]
		public int ParentPid { get; set; }
		[DataMember]
		public string LogFileName { get; set; } //path to the log file if we need to create a new one
		[DataMember]
		public bool LogVerbosity { get; set; } //enables or disables tracing in the logger
		[DataMember]
		public string SynchronizedLoggingMutexPrefix { get; set; }
		[DataMember]
		public string NotReportedExceptionsDirectory { get; set; }
		[DataMember]
		public string NotReportedExceptionFileExtension { get; set; }
		[DataMember]
		public IList<string> ExtensionModules { get; set; } //list of enabled modules that should be loaded

		public static EngineServiceOptions FromEncodedString(string encodedOptions)
		{
			using (StringReader stringReader = new StringReader(encodedOptions))
			using (XmlTextReader xmlReader = new XmlTextReader(stringReader) { DtdProcessing = DtdProcessing.Prohibit })
			{
				DataContractSerializer serializer = new DataContractSerializer(typeof(EngineServiceOptions));
				return (EngineServiceOptions)serializer.ReadObject(xmlReader);
			}
		}

		public string ToEncodedString()
		{
			using (StringWriter stringWriter = new StringWriter())
			{
				// The XML writer is disposed before ToString, which flushes its buffered output
				// into the StringWriter; reading the string any earlier could return partial XML.
				using (XmlWriter xmlWriter = new XmlTextWriter(stringWriter))
				{
					DataContractSerializer serializer = new DataContractSerializer(typeof(EngineServiceOptions));
					serializer.WriteObject(xmlWriter, this);
				}
				return stringWriter.ToString();
			}
		}
	}
}
