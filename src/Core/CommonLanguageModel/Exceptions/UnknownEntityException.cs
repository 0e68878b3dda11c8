using System;

namespace Telerik.JustCode.CommonLanguageModel.Exceptions
{
    /// <summary>
    /// Thrown when a node or name stands for no entity the engine can resolve.
    /// </summary>
    public class UnknownEntityException : Exception
    {
        public UnknownEntityException(string message)
            : base(message)
        {
        }
    }
}
