using System;
using System.Runtime.InteropServices;
using Ivi.Visa.Interop;
using Agilent.Visa.Interop.RM;        // SRMClsClass

namespace Agilent.TMFramework.InstrumentIO
{
    public partial class DirectIO
    {
        /// <summary>
        /// Provides access to attributes and methods specific to the TCP/IP INSTR device specified
        /// in VISA Specification Chapter 3-9.
        /// </summary>
        public sealed class TcpipInstr
        {
            /// <summary>
            /// Created only by DirectIO.Tcpip, which checks that the session implements ITcpipInstr
            /// first.
            /// </summary>
            internal TcpipInstr(DirectIO parent)
            {
                // Every member reads through the parent, so the wrapper stops working once the
                // parent is disposed.
                m_parent = parent;
            }

            /// <summary>
            /// Gets the IP address for the TCP/IP device.
            /// </summary>
            public string IpAddress
            {
                // All three properties are read-only; the address is fixed when the session opens.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ITcpipInstr tcpipMsg = m_parent.m_iMessage as ITcpipInstr;

                    // tcpipMsg is not null here, because the wrapper is created only for
                    // ITcpipInstr sessions.
                    try
                    {
                        // The interop member is named Address, but here it is reported as the IP
                        // address.
                        return tcpipMsg.Address;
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
            /// Gets the host name for the TCP/IP device.
            /// </summary>
            public string HostName
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ITcpipInstr tcpipMsg = m_parent.m_iMessage as ITcpipInstr;

                    // The cast cannot fail for a wrapper created through Tcpip.
                    try
                    {
                        // Read from the live session on each call.
                        return tcpipMsg.HostName;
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
            /// Gets the LAN device name for the TCP/IP device.
            /// </summary>
            public string DeviceName
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    ITcpipInstr tcpipMsg = m_parent.m_iMessage as ITcpipInstr;

                    // The cast cannot fail for a wrapper created through Tcpip.
                    try
                    {
                        // Read from the live session on each call.
                        return tcpipMsg.DeviceName;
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
            // Member variables
            /// <summary>
            /// Internal parent object.
            /// </summary>
            private DirectIO m_parent;
        }
    }
}
