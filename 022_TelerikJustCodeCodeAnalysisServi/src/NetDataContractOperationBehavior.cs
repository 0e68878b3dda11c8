/*
 * Swaps WCF's default data contract serializer for CheckedNetDataContractSerializer on each
 * operation that has one. ApplyNetDataContractSerializerOperationBehavior replaces the behavior in
 * place, and WCF then calls the CreateSerializer overrides. These ignore the type and the known
 * types and pass on only the root name and namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml;
using Telerik.JustCode.CodeAnalysisService.Common;

/// <summary>
/// Behavior class that replaces the DataContractOperationBehavior with a NetDataContractOperationBehavior that fixes my serialization problems 
/// </summary>
public class NetDataContractOperationBehavior : DataContractSerializerOperationBehavior
{
	public NetDataContractOperationBehavior(OperationDescription operation)
		: base(operation)
	{
	}

	public NetDataContractOperationBehavior(OperationDescription operation, DataContractFormatAttribute dataContractFormatAttribute)
		: base(operation, dataContractFormatAttribute)
	{
	}

	public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
	{
		// knownTypes is not needed here: the net serializer writes the CLR type into the XML, and
		// reads are limited by the binder instead.
		XmlObjectSerializer serializer = new CheckedNetDataContractSerializer(name, ns);

		return serializer;
	}

	public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
	{
		XmlObjectSerializer serializer = new CheckedNetDataContractSerializer(name, ns);

		return serializer;
	}

	public static void ApplyNetDataContractSerializerOperationBehavior(OperationDescriptionCollection operations)
	{
		foreach (OperationDescription op in operations)
		{
			DataContractSerializerOperationBehavior dataContractBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>()
									   as DataContractSerializerOperationBehavior;
			if (dataContractBehavior != null)
			{
				// Reinserting at the same index keeps the order in which the operation's behaviors
				// are applied.
				int index = op.Behaviors.IndexOf(dataContractBehavior);
				op.Behaviors.Remove(dataContractBehavior);
				op.Behaviors.Insert(index, new NetDataContractOperationBehavior(op));
			}
		}
	}
}
