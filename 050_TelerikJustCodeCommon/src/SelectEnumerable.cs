/*
 * Returns every value of an enum type as a typed sequence, or null for a non-enum type argument.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Telerik.JustCode.Common
{
	public class SelectEnumerable
	{
		public static IEnumerable<T> OfEnum<T>()
			where T : struct, IConvertible
		{
			Type type = typeof(T);
			if (!type.IsEnum)
				return null;

			return Enum.GetValues(type).OfType<T>();
		}
	}
}
