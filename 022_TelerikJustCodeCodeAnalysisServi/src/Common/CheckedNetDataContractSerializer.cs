/*
 * Wraps a NetDataContractSerializer behind the XmlObjectSerializer API so that each write, read
 * and start-object check runs through ExecuteChecked, which logs any exception and rethrows it
 * unchanged. Each constructor builds the inner serializer and then installs
 * CustomNetDataContractSerializationBinder, and the Binder property can replace it afterwards. One
 * static flag, shared by all instances, picks the logging style: silent when it is set,
 * LogException otherwise.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.CodeAnalysisService.Common
{
	public class CheckedNetDataContractSerializer : XmlObjectSerializer
	{
		/// <summary>
		/// Static, so setting it through ExecutingInAnalysisServer changes the logging of every
		/// instance at once.
		/// </summary>
		static bool executingInAnalysisServer;

		NetDataContractSerializer serializer;

		public CheckedNetDataContractSerializer()
		{
			serializer = new NetDataContractSerializer();
			InitSerializer();
		}

		public CheckedNetDataContractSerializer(string rootName, string rootNamespace)
		{
			serializer = new NetDataContractSerializer(rootName, rootNamespace);
			InitSerializer();
		}

		public CheckedNetDataContractSerializer(XmlDictionaryString rootName, XmlDictionaryString rootNamespace)
		{
			serializer = new NetDataContractSerializer(rootName, rootNamespace);
			InitSerializer();
		}

		public static bool ExecutingInAnalysisServer
		{
			get
			{
				return executingInAnalysisServer;
			}
			set
			{
				executingInAnalysisServer = value;
			}
		}

		private void InitSerializer()
		{
			serializer.Binder = new CustomNetDataContractSerializationBinder();
		}

		public override void WriteStartObject(XmlDictionaryWriter writer, object graph)
		{
			ExecuteChecked(() => serializer.WriteStartObject(writer, graph));
		}

		public override void WriteObjectContent(XmlDictionaryWriter writer, object graph)
		{
			ExecuteChecked(() => serializer.WriteObjectContent(writer, graph));
		}

		public override void WriteEndObject(XmlDictionaryWriter writer)
		{
			ExecuteChecked(() => serializer.WriteEndObject(writer));
		}

		public override object ReadObject(XmlDictionaryReader reader, bool verifyObjectName)
		{
			return ExecuteChecked(() => serializer.ReadObject(reader, verifyObjectName));
		}

		public override bool IsStartObject(XmlDictionaryReader reader)
		{
			return ExecuteChecked(() => serializer.IsStartObject(reader));
		}

		public virtual SerializationBinder Binder
		{
			get
			{
				return serializer.Binder;
			}
			set
			{
				serializer.Binder = value;
			}
		}

		/// <summary>
		/// Adapts a void action to the generic overload by returning a throwaway true, so both
		/// overloads share one catch block.
		/// </summary>
		void ExecuteChecked(Action action)
		{
			ExecuteChecked(() =>
			{
				action();
				return true;
			});
		}

		T ExecuteChecked<T>(Func<T> action)
		{
			try
			{
				return action();
			}
			catch (Exception ex)
			{
				if (executingInAnalysisServer)
				{
					Logger.LogSilently(ex, "Serialization failure");
				}
				else
				{
					Logger.LogException(ex, "Serialization failure");
				}
				// A bare throw keeps the original stack trace, so the caller sees the same
				// exception after it has been logged.
				throw;
			}
		}
	}
}
