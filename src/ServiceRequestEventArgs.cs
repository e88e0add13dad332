using System;

namespace Agilent.TMFramework.InstrumentIO
{
    [Serializable()]
    public sealed class ServiceRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Kept as short rather than byte, so callers read the status byte value as a 16-bit signed
        /// number.
        /// </summary>
        private short m_statusByte;

        /// <summary>
        /// Constructor to create the ServiceREquestEventArgs object
        /// </summary>
        /// <param name="statusByte">The status byte that caused an SRQ event</param>
        public ServiceRequestEventArgs(short statusByte)
        {
            m_statusByte = statusByte;
        }

        /// <summary>
        /// Obtains the device status byte
        /// </summary>
        public short StatusByte { get { return m_statusByte; } }
    }
}
