using System;
using System.Runtime.Serialization;

namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>
    /// An exception denoting a VISA error
    /// </summary>
    [Serializable]
    public class VisaException : ApplicationException
    {
        /// <summary>
        /// Holds the VISA status value that is written to and read back from the "ErrorCode"
        /// serialization entry.
        /// </summary>
        VisaStatus m_errorCode;

        /// <summary>
        /// Constructs a VisaException with an associated VisaStatus error code 
        /// </summary>
        /// <param name="errorCode">The VISA error code for the exception</param>
        public VisaException(VisaStatus errorCode)
        {
            m_errorCode = errorCode;
        }

        /// <summary>
        /// Constructs a VisaException with an associated VisaStatus error code and a message
        /// </summary>
        /// <param name="errorCode">The VISA error code for the exception</param>
        /// <param name="message">A message describing the exception</param>
        /// <remarks>A standard description of the error code is automatically appended to
        /// message for return in the Exception.Message property.</remarks>
        public VisaException(VisaStatus errorCode, string message)
            : base(message)
        {
            m_errorCode = errorCode;
        }

        /// <summary>
        /// Constructs a VisaException with an associated VisaStatus error code, a message, and an 
        /// exception that provides more information about the cause of this exception.
        /// </summary>
        /// <param name="errorCode">The VISA error code for the exception</param>
        /// <param name="message">A message describing the exception</param>
        /// <param name="inner">The inner exception</param>
        /// <remarks>A standard description of the error code is automatically appended to
        /// message for return in the Exception.Message property.</remarks>
        public VisaException(VisaStatus errorCode, string message, Exception inner)
            : base(message, inner)
        {
            m_errorCode = errorCode;
        }

        /// <summary>
        /// Constructs a VisaException with derived serializable information from the stream
        /// </summary>
        /// <param name="info">Serialization info from the stream</param>
        /// <param name="context">Serialization context from the stream</param>
        protected VisaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the value back as Int32, so GetObjectData must keep storing a value that
            // converts to Int32 under this same key.
            m_errorCode = (VisaStatus)info.GetInt32("ErrorCode");
        }

        /// <summary>
        /// Gets the status code for the exception
        /// </summary>
        public VisaStatus ErrorCode
        {
            get { return m_errorCode; }
        }

        /// <summary>
        /// Gets a message describing the exception
        /// </summary>
        public override string Message
        {
            get
            {
                // Formats the resource text with the enum name as argument 0 and its numeric value
                // as argument 1, and this text is rebuilt on every read of Message.
                string txt = SR.GetString(SR.VisaException_MessageFormat, m_errorCode, (int)m_errorCode);
                // The status text always follows the base message on a new line, even when the
                // base message is the default one because no message was given.
                return base.Message + Environment.NewLine + txt;
            }
        }

        /// <summary>
        /// Obtains serialization data for the exception
        /// </summary>
        /// <param name="info">Serialization info to be populated for the exception</param>
        /// <param name="context">Serialization context for the exception</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Stores the status under "ErrorCode", the key the deserializing constructor reads;
            // renaming one side alone breaks round trips.
            info.AddValue("ErrorCode", m_errorCode);
        }
    }
}
