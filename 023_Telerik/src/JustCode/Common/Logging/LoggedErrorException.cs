/*
 * Marks error text that LogService logs as an exception; the protected constructor lets
 * serialization recreate it.
 */
using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.Common.Logging
{
	[Serializable]
	internal class LoggedErrorException : Exception
	{
        public LoggedErrorException(string message)
            : base(message)
		{
		}

		protected LoggedErrorException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
