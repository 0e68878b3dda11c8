/*
 * Captures a logged exception as data a DataContract serializer can carry: type name, message,
 * full text with the log site's stack trace, an optional caller message and the time it was
 * logged. The live Exception is not a data member; while serializing it is turned into bytes with
 * a NetDataContractSerializer, and after deserializing those bytes are turned back into an
 * Exception when possible.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Telerik.JustCode.Common.Logging
{
    [DataContract]
    public class ExceptionInfo
    {
        public ExceptionInfo(Exception exception)
            : this(exception, string.Empty)
        {
        }
        /// <summary>
        /// The exception must not be null, since its type, message and text are read before the
        /// body runs; only the exception-based constructors set the Exception property.
        /// </summary>
        public ExceptionInfo(Exception exception, string message)
            : this(exception.GetType().FullName, exception.Message, GetExceptionString(exception), message)
        {
            this.Exception = exception;
        }

        public ExceptionInfo(string exceptionTypeName, string exceptionMessage, string exceptionToString)
            : this(exceptionTypeName, exceptionMessage, exceptionToString, string.Empty)
        {
        }

        public ExceptionInfo(string exceptionTypeName, string exceptionMessage, string exceptionToString, string message)
        {
            // Type name and full text are required; the exception message and the caller message
            // may be null, which Summary and ToString treat as empty.
            if (exceptionTypeName == null)
                throw new ArgumentNullException("exceptionTypeName");
            if (exceptionToString == null)
                throw new ArgumentNullException("exceptionToString");

            this.ExceptionTypeName = exceptionTypeName;
            this.ExceptionToString = exceptionToString;
            this.ExceptionMessage = exceptionMessage;
            this.Message = message;
            LoggedAt = DateTime.Now;
        }

        public Exception Exception { get; private set; }

        [DataMember]
        public byte[] SerializedExceptionObject { get; private set; }

        [DataMember]
        public string ExceptionTypeName { get; private set; }

        [DataMember]
        public string ExceptionMessage { get; private set; }

        [DataMember]
        public string ExceptionToString { get; private set; }

        [DataMember]
        public string Message { get; private set; }

        [DataMember]
        public DateTime LoggedAt { get; private set; }

        /// <summary>
        /// Caller message, a space, then the exception message: Message "Save failed" with
        /// ExceptionMessage "Disk full" gives "Save failed Disk full", and an empty Message gives
        /// just "Disk full".
        /// </summary>
        public string Summary
        {
            get
            {
                if (string.IsNullOrEmpty(Message))
                    return ExceptionMessage;
                else
                    return Message + " " + ExceptionMessage;
            }
        }

        /// <summary>
        /// Combines the exception's own ToString, which holds its throw-site stack, with a stack
        /// trace of the current call taken with file info where available, so the text shows both
        /// where the error was thrown and where it was logged.
        /// </summary>
        public static string GetExceptionString(Exception ex)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(ex);
            builder.Append(Environment.NewLine);
            builder.AppendLine("Log Site Stacktrace:");

            //  Extra information: Log Stacktrace
            var stackTrace = new System.Diagnostics.StackTrace(true);
            builder.Append(stackTrace.ToString());

            return builder.ToString();
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            if (!string.IsNullOrEmpty(Message))
            {
                str.Append(Message);
                str.Append(Environment.NewLine);
            }
            str.Append(this.ExceptionToString);
            return str.ToString();
        }

        [OnSerializing]
        void SerializeExceptionInfo(StreamingContext streamingContext)
        {
            // Only a live Exception is converted; a failed conversion leaves the bytes null so the
            // rest of the object still serializes.
            if (Exception != null)
            {
                try
                {
                    var serializer = new NetDataContractSerializer();
                    SerializedExceptionObject = serializer.ToByteArray(this.Exception);
                }
                catch
                {
                    SerializedExceptionObject = null;
                }
            }
        }

        [OnDeserialized]
        void FinishDeserialization(StreamingContext streamingContext)
        {
            // A failed conversion or a result that is not an Exception leaves Exception null,
            // while the string members still describe the error.
            if (SerializedExceptionObject != null)
            {
                try
                {
                    var deserializer = new NetDataContractSerializer();
                    Exception = deserializer.ToObject(SerializedExceptionObject) as Exception;
                }
                catch
                {
                    Exception = null;
                }
            }
        }
    }
}
