/*
 * Builds a known-type list by scanning every assembly loaded in the AppDomain at call time, so
 * assemblies loaded later are not included. Types whose full name starts with "System." or
 * "Microsoft.Transactions." are skipped, and any other type that carries [DataContract] directly
 * is returned. An IEngineData implementer without the attribute is only logged as a warning and
 * left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Collections;
using FilePath = Telerik.JustCode.CommonLanguageModel.FilePath;
using IFilePath = Telerik.JustCode.CommonLanguageModel.IFilePath;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.CodeAnalysisService.Common
{
	public class EngineServiceKnownTypesProvider
	{
		public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider)
		{
			List<Type> knownTypes = new List<Type>();
			string engineDataInterfaceName = typeof(IEngineData).FullName;

			//known JustCode types
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var asm in assemblies)
			{
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					// A partly loadable assembly still contributes the types that did load; the
					// null slots for the failed ones are dropped.
					types = ex.Types.Where(t => t != null).ToArray();
				}
				foreach (var type in types)
				{
					//ignore .Net types and .Net transactions types
					if (type.FullName.StartsWith("System.") || type.FullName.StartsWith("Microsoft.Transactions."))
					{
						continue;
					}

					// The interface is matched by its full name, so an IEngineData from another
					// loaded copy of its assembly also matches.
					var engineDataInterface = type.GetInterface(engineDataInterfaceName);

					//all types derived from IEngineData are serializable
					if (engineDataInterface != null)
					{
						//missing data contract attribute is a bug but we can recover
						if (type.GetCustomAttributes(typeof(DataContractAttribute), false).Length > 0)
						{
							knownTypes.Add(type);
						}
						else
						{
							Logger.LogMessage("WARNING: missing data contract attribute for type: " + type.FullName);
						}
					}
					else if (type.GetCustomAttributes(typeof(DataContractAttribute), false).Length > 0)
					{
						knownTypes.Add(type);
					}
				}
			}

			return knownTypes;
		}
	}
}
