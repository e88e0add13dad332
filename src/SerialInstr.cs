using System;
using System.Runtime.InteropServices;
using Ivi.Visa.Interop;
using Agilent.Visa.Interop.RM;        // SRMClsClass
using Agilent.Visa.Interop.Usb;       // IUsb only

namespace Agilent.TMFramework.InstrumentIO
{
    public partial class DirectIO
    {
        /// <summary>
        /// Provides access to attributes and methods specific to the Asynchronous Serial Instrument (ASRL INSTR) device specified
        /// in VISA Specification Chapter 3-3.
        /// </summary>
        public sealed class SerialInstr
        {
            /// <summary>
            /// Created only by DirectIO.Serial, which checks that the session implements ISerial
            /// first.
            /// </summary>
            internal SerialInstr(DirectIO parent)
            {
                // Every member reads through the parent, so the wrapper stops working once the
                // parent is disposed.
                m_parent = parent;
            }

            /// <summary>
            /// Gets the number of bytes available in the low-level receive buffer. The low-level receive
            /// buffer is uncoupled from the global formatted I/O read buffer and the low-level buffer will
            /// contain data either if no flush read operations are explicitly executed, or if new data has
            /// arrived since the last explicit or VISA managed flush... of course, the value can only be
            /// expected to be non-zero after some data has arrived if the property is read directly.
            /// </summary>
            public int BytesAvailable
            {
                // Counts the session's low-level receive buffer, which is separate from the
                // formatted read buffer.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // serialMsg is not null here, because the wrapper is created only for ISerial
                    // sessions.
                    try
                    {
                        // Read on each call; the value changes as data arrives.
                        return serialMsg.BytesAvailable;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the baud rate of the serial device.
            /// </summary>
            public int BaudRate
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Read from the live session on each call.
                        return serialMsg.BaudRate;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // No range check here; the session rejects rates it does not support.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The port setting changes at once.
                        serialMsg.BaudRate = value;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the number of data bits contained in each character.
            /// </summary>
            public Int16 DataBits
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Read from the live session on each call.
                        return serialMsg.DataBits;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // No range check here; the session validates the bit count.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The port setting changes at once.
                        serialMsg.DataBits = value;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets the state of the RS-232 communications CTS (clear to send) line.
            /// </summary>
            /// <remarks>
            /// <note type="implementnotes">
            /// Most serial cable implementations contain cable wires for almost all of the standard serial
            /// communications lines, however in some special cases some wires of the serial
            /// communications lines can be physically removed from the cable to make the cable cheaper.
            /// It is possible, even quite common, to find cables that physically didn't implement wires
            /// for all the lines; e.g. the carrier detect line, and thereby making the ClearToSendState,
            /// DataCarrierDetectState, DataSetReadyState, RequestToSendState, and Ring­Indicator­State
            /// serial control VISA attribute properties's always equal to low and unitilizable.
            /// </note>
            /// </remarks>
            public VisaLineState ClearToSendState
            {
                // Read-only, because CTS is an input line.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The enum is cast straight from the interop value, so the two enums must
                        // keep the same numbers.
                        return (VisaLineState)serialMsg.ClearToSendState;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets the state of the RS-232 communications CD (carrier detect) line.
            /// </summary>
            /// <remarks>
            /// <note type="implementnotes">Refer to the note in the ClearToSendState property.</note>
            /// </remarks>
            public VisaLineState DataCarrierDetectState
            {
                // Read-only, because CD is an input line.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The enum is cast straight from the interop value.
                        return (VisaLineState)serialMsg.DataCarrierDetectState;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets the state of the RS-232 communications DSR (data set ready) line.
            /// </summary>
            /// <remarks>
            /// <note type="implementnotes">Refer to the note in the ClearToSendState property.</note>
            /// </remarks>
            public VisaLineState DataSetReadyState
            {
                // Read-only, because DSR is an input line.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The enum is cast straight from the interop value.
                        return (VisaLineState)serialMsg.DataSetReadyState;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the state of the RS-232 communications DTR (data terminal ready) line.
            /// </summary>
            /// <remarks>
            /// <note type="implementnotes">Refer to the note in the ClearToSendState property.</note>
            /// </remarks>
            public VisaLineState DataTerminalReadyState
            {
                // Readable and writable, because DTR is an output line.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The enum is cast straight from the interop value.
                        return (VisaLineState)serialMsg.DataTerminalReadyState;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // The value is cast back without checking; the session rejects states it does not
                // accept.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Relies on VisaLineState and LineState sharing their numbers.
                        serialMsg.DataTerminalReadyState = (LineState)value;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the end mode for read operations.
            /// </summary>
            public VisaSerialEnd EndIn
            {
                // Decides how serial reads end, which affects where Read and ReadNumber stop.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The enum is cast straight from the interop value.
                        return (VisaSerialEnd)serialMsg.EndIn;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // The value is cast back without checking; the session rejects modes it does not
                // accept.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Relies on VisaSerialEnd and SerialEndConst sharing their numbers.
                        serialMsg.EndIn = (SerialEndConst)value;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the end mode for write operations.
            /// </summary>
            public VisaSerialEnd EndOut
            {
                // Decides what marks the end of a serial write when END is sent.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The enum is cast straight from the interop value.
                        return (VisaSerialEnd)serialMsg.EndOut;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // The value is cast back without checking; the session rejects modes it does not
                // accept.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Relies on VisaSerialEnd and SerialEndConst sharing their numbers.
                        serialMsg.EndOut = (SerialEndConst)value;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the flow control used by the asynchronous serial communication protocol.
            /// </summary>
            public VisaSerialFlowControlModes FlowControl
            {
                // The value is a flags-style enum cast from the interop value.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Relies on both enums sharing their numbers.
                        return (VisaSerialFlowControlModes)serialMsg.FlowControl;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // The value is cast back without checking; the session rejects combinations it
                // does not support.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The port setting changes at once.
                        serialMsg.FlowControl = (SerialFlowControl)value;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the parity used with every frame transmitted and received.
            /// </summary>
            public VisaSerialParity Parity
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Relies on both enums sharing their numbers.
                        return (VisaSerialParity)serialMsg.Parity;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // The value is cast back without checking.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The port setting changes at once.
                        serialMsg.Parity = (SerialParity)value;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets the state of the RS-232 communications RI (ring indicator) line.
            /// </summary>
            /// <remarks>
            /// <note type="implementnotes">Refer to the note in the ClearToSendState property.</note>
            /// </remarks>
            public VisaLineState RingIndicatorState
            {
                // Read-only, because RI is an input line.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The enum is cast straight from the interop value.
                        return (VisaLineState)serialMsg.RingIndicatorState;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the state of the RS-232 communications RTS (request to send) line.
            /// </summary>
            /// <remarks>
            /// <note type="implementnotes">Refer to the note in the ClearToSendState property.</note>
            /// </remarks>
            public VisaLineState RequestToSendState
            {
                // Readable and writable, because RTS is an output line.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The enum is cast straight from the interop value.
                        return (VisaLineState)serialMsg.RequestToSendState;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // The value is cast back without checking; the session may refuse it when hardware
                // flow control owns the line.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Relies on VisaLineState and LineState sharing their numbers.
                        serialMsg.RequestToSendState = (LineState)value;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the number of stop bits used to indicate the end of a frame.
            /// </summary>
            public VisaSerialStopBits StopBits
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Relies on both enums sharing their numbers.
                        return (VisaSerialStopBits)serialMsg.StopBits;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // The value is cast back without checking.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // The port setting changes at once.
                        serialMsg.StopBits = (SerialStopBits)value;
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the "null" character that simulates a null character received through the serial
            /// line, i.e. to add when a parity error occurs with the parity option set as replace.
            /// </summary>
            public char ReplacementCharacter
            {
                // The session stores a byte; it is widened to a char here.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Byte to char maps 0 to 255 one to one.
                        return Convert.ToChar(serialMsg.ReplacementCharacter);
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // Chars above 255 make Convert.ToByte throw OverflowException, which is not
                // converted.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Narrowed to one byte before it reaches the session.
                        serialMsg.ReplacementCharacter = Convert.ToByte(value);
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the XON character used for XON/XOFF flow control (both directions).
            /// </summary>
            public char XonCharacter
            {
                // The session stores a byte; it is widened to a char here.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Byte to char maps 0 to 255 one to one.
                        return Convert.ToChar(serialMsg.XONCharacter);
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // Chars above 255 make Convert.ToByte throw OverflowException, which is not
                // converted.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Used only while XON/XOFF flow control is selected.
                        serialMsg.XONCharacter = Convert.ToByte(value);
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets the XOFF character used for XON/XOFF flow control (both directions).
            /// </summary>
            public char XoffCharacter
            {
                // The session stores a byte; it is widened to a char here.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Byte to char maps 0 to 255 one to one.
                        return Convert.ToChar(serialMsg.XOFFCharacter);
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
                // Chars above 255 make Convert.ToByte throw OverflowException, which is not
                // converted.
                set
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ISerial serialMsg = m_parent.m_iMessage as ISerial;

                    // The cast cannot fail for a wrapper created through Serial.
                    try
                    {
                        // Used only while XON/XOFF flow control is selected.
                        serialMsg.XOFFCharacter = Convert.ToByte(value);
                    }
                    catch (COMException ex)
                    {
                        // specified instrument does not exist or other VISA exception either
                        // cleanup then throw exception

                        Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                        // Comparing by reference tells whether the error was turned into a
                        // VisaException.
                        if (convertedEx != ex)
                        {
                            // A converted error is thrown as a new exception; the COMException is
                            // kept as its inner exception.
                            throw convertedEx;
                        }
                        else
                        {
                            // A plain rethrow keeps the original stack when the error is not a
                            // VISA one.
                            throw;
                        }
                    }
                }
            }

            /// <summary>
            /// Sets the size of the low-level internal I/O buffers.
            /// </summary>
            /// <param name="buffers">
            /// A VisaIoBuffers enum value specifying either the read or write buffers.
            /// </param>
            /// <param name="size">
            /// The size in bytes of the specified low-level read or write buffer.
            /// </param>
            public void SetBufferSize(VisaIoBuffers buffers, int size)
            {
                //////////////////////////////////////////////////////////////////////////
                m_parent.VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////
                if (size < 0)
                {
                    // Zero gets past this check; only negative sizes are refused here.
                    // The message is looked up only on failure.
                    throw new ArgumentOutOfRangeException("size", size, SR.GetString(SR.Arg_MustBeGreaterThanZero));
                }
                // This sets the session's low-level buffers, not the formatted I/O buffers that
                // DirectIO.SetReadBufferSize sets.
                ISerial serialMsg = m_parent.m_iMessage as ISerial;

                // The enum cast assumes VisaIoBuffers shares its numbers with BufferMask.
                try
                {
                    // Values not defined in the enum are passed on unchecked.
                    serialMsg.SetBufferSize((BufferMask)buffers, size);
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                    // Comparing by reference tells whether the error was turned into a
                    // VisaException.
                    if (convertedEx != ex)
                    {
                        // A converted error is thrown as a new exception; the COMException is kept
                        // as its inner exception.
                        throw convertedEx;
                    }
                    else
                    {
                        // A plain rethrow keeps the original stack when the error is not a VISA
                        // one.
                        throw;
                    }
                }
            }


            /// <summary>
            /// Flushes the low-level read and write I/O buffers, forcing an immediate write to the
            /// device of any buffered output.
            /// </summary>
            public void Flush()
            {
                // Flushes both buffers and keeps the data, so pending output is written rather
                // than dropped.
                Flush(VisaIoBuffers.Both, false);
            }

            /// <summary>
            /// Flushes the low-level I/O buffers, forcing an immediate write to the device of any buffered
            /// output.
            /// </summary>
            /// <param name="buffers">
            /// A VisaIoBuffers enum value specifying either the read, write or both read and write buffers 
            /// whose local buffer will be flushed out.
            /// </param>
            public void Flush(VisaIoBuffers buffers)
            {
                // Keeps the data by default; pass discard true to throw buffered data away.
                Flush(buffers, false);
            }

            /// <summary>
            /// Flushes the low-level I/O buffers, forcing an immediate write to the device of any buffered
            /// output.
            /// </summary>
            /// <param name="buffers">
            /// A VisaIoBuffers enum value specifying either the read, write or both read and write buffers 
            /// whose local buffer will be flushed out.
            /// </param>
            /// <param name="discard">
            /// If true, discard the contents of the local low-level I/O buffer specified by buffers parameter, 
            /// otherwise, if false, flush the unwritten buffered output
            /// </param>
            public void Flush(VisaIoBuffers buffers, bool discard)
            {
                //////////////////////////////////////////////////////////////////////////
                m_parent.VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////
                ISerial serialMsg = m_parent.m_iMessage as ISerial;

                // Works on the low-level buffers only; the formatted I/O buffers are left alone.
                try
                {
                    // The enum cast assumes VisaIoBuffers shares its numbers with BufferMask.
                    serialMsg.Flush((BufferMask)buffers, discard);
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = m_parent.ConvertCOMExceptionToVisaException(ex);
                    // Comparing by reference tells whether the error was turned into a
                    // VisaException.
                    if (convertedEx != ex)
                    {
                        // A converted error is thrown as a new exception; the COMException is kept
                        // as its inner exception.
                        throw convertedEx;
                    }
                    else
                    {
                        // A plain rethrow keeps the original stack when the error is not a VISA
                        // one.
                        throw;
                    }
                }
            }

            // Member variables
            /// <summary>
            /// Internal parent object.
            /// </summary>
            private DirectIO m_parent;

        }
    }

}
