/*
 * Exception type carrying only an optional message; it adds no state to Exception.
 */
using System;

namespace Telerik.JustCode.Utils
{
    public class UTFDataFormatException : Exception
    {
        public UTFDataFormatException()
            : base()
        {
        }

        public UTFDataFormatException(string msg)
            : base(msg)
        {
        }
    }
}
