/*
 * Turns the assembly and type names that NetDataContractSerializer reads into Types. It binds only
 * this assembly's types, primitives, enums, a fixed set of framework value types,
 * System.Collections.Generic types, and arrays and generic instances built from these. Results,
 * null ones included, are memoized per instance under an "assembly#type" key. Loaded assemblies
 * are indexed by full name and rescanned only on a miss. A disallowed type raises
 * SerializationException; other failures are logged and bind to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Reflection;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.CodeAnalysisService.Common
{
	/// <remarks>
	/// Cusotm binder for serializating and deserialzing .net types so that verson incompacitibilities are resolved
	/// </remarks>
	internal class CustomNetDataContractSerializationBinder : SerializationBinder
	{
		Dictionary<string, Assembly> cachedAssemblies = new Dictionary<string, Assembly>();
		Dictionary<string, Type> cachedTypes = new Dictionary<string, Type>();

		/// <summary>
		/// The framework's types that the engine's messages carry beside the primitives, the enums and the
		/// generic collections.
		/// </summary>
		static readonly HashSet<Type> allowedFrameworkTypes = new HashSet<Type> { typeof(object), typeof(string), typeof(decimal), typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan), typeof(Guid), typeof(Version), typeof(Nullable<>) };

		public CustomNetDataContractSerializationBinder()
		{ }

		private void RefreshCachedAssemblies()
		{
			Assembly[] localAssemblies = AppDomain.CurrentDomain.GetAssemblies();
			// Skips the scan when no assembly has loaded since the last refresh. With 40 cached
			// and 42 loaded, the loop adds the 2 new ones.
			if (cachedAssemblies.Count < localAssemblies.Length)
			{
				foreach (var localAssembly in localAssemblies)
				{
					if (!cachedAssemblies.ContainsKey(localAssembly.FullName))
					{
						cachedAssemblies.Add(localAssembly.FullName, localAssembly);
					}
				}
			}
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			try
			{
				StringBuilder cacheKeyBuilder = new StringBuilder();
				cacheKeyBuilder.Append(assemblyName);
				cacheKeyBuilder.Append('#');
				cacheKeyBuilder.Append(typeName);
				string cacheKey = cacheKeyBuilder.ToString();
				Type cachedBoundType;
				if (cachedTypes.TryGetValue(cacheKey, out cachedBoundType))
				{
					return cachedBoundType;
				}
				Type boundType = GetType(assemblyName, typeName);
				// A null result skips the check and is cached; only a resolved type outside the
				// allowlist throws.
				if (boundType != null && !IsAllowedType(boundType))
				{
					throw new SerializationException("CustomNetDataContractSerializationBinder: type not allowed - assembly: " + assemblyName + " type: " + typeName);
				}

				cachedTypes.Add(cacheKey, boundType);

				return boundType;
			}
			catch (Exception ex)
			{
				if (ex is SerializationException)
				{
					throw;
				}
				// Nothing was cached on this path, so the same names are resolved and logged again
				// on the next call.
				Logger.LogException(ex, "CustomNetDataContractSerializationBinder: type resolution failed - assembly: " + assemblyName + " type: " + typeName);
				return null;
			}
		}

		/// <summary>
		/// Only the types of the engine's messages are bound: those of this assembly, the framework's
		/// simple values and enums, and arrays and generic collections of them.
		/// </summary>
		private static bool IsAllowedType(Type type)
		{
			// Arrays are judged by their element type, recursively: int[][] goes to int[] and then
			// to int, a primitive, so it is allowed.
			if (type.IsArray)
			{
				return IsAllowedType(type.GetElementType());
			}

			// Example: List<MyData> passes when both List<> (System.Collections.Generic) and
			// MyData (this assembly) pass, while Dictionary<string, Process> fails on Process.
			// Non-generic types have no arguments, so the All check returns true.
			Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
			bool allowed = definition.Assembly == typeof(CustomNetDataContractSerializationBinder).Assembly || definition.IsPrimitive || definition.IsEnum
				|| allowedFrameworkTypes.Contains(definition) || definition.Namespace == "System.Collections.Generic";
			return allowed && type.GetGenericArguments().All(IsAllowedType);
		}

		private Type GetType(string assemblyName, string typeName)
		{
			// An assembly name of "0" is an abbreviation
			if ("0".Equals(assemblyName))
			{
				var type =  Type.GetType(typeName);
				if (type == null)
				{
					Logger.LogMessage("CustomNetDataContractSerializationBinder: type not found - assembly: " + assemblyName + " type: " + typeName);
				}

				return type;
			}

			Assembly localAssembly;
			if (cachedAssemblies.TryGetValue(assemblyName, out localAssembly))
			{
				// Assembly.GetType returns null for an unknown type name instead of throwing.
				return localAssembly.GetType(typeName);
			}
			else
			{
				//Check for new assemblies
				RefreshCachedAssemblies();
				if (cachedAssemblies.TryGetValue(assemblyName, out localAssembly))
				{
					return localAssembly.GetType(typeName);
				}
				else
				{
					// With throwOnError set to true, an unresolvable name throws here and ends up
					// in BindToType's catch.
					Type type = Type.GetType(typeName + "," + assemblyName, true);
					if (type == null)
					{
						Logger.LogMessage("CustomNetDataContractSerializationBinder: type not found - assembly: " + assemblyName + " type: " + typeName);
					}
					return type;
				}
			}
		}
	}
}
