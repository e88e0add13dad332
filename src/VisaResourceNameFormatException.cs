/*
 * Exception type that adds no members of its own; each constructor passes its arguments unchanged
 * to ApplicationException.
 */
using System;

namespace Agilent.TMFramework.InstrumentIO
{
    [Serializable]
    public class VisaResourceNameFormatException : ApplicationException
    {
        public VisaResourceNameFormatException(string message)
            : base(message)
        {
        }

        public VisaResourceNameFormatException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Deserialization constructor, which works with the Serializable attribute so instances
        /// can be serialized and rebuilt.
        /// </summary>
        protected VisaResourceNameFormatException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
