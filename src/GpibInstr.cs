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
        /// Provides access to attributes and methods specific to the GPIB Instrument (INSTR) device specified
        /// in VISA Specification Chapter 3-10.
        /// </summary>
        public sealed class GpibInstr
        {
            /// <summary>
            /// Created only by DirectIO.Gpib, which checks that the session implements IGpib first.
            /// </summary>
            internal GpibInstr(DirectIO parent)
            {
                // Every member reads through the parent, so the wrapper stops working once the
                // parent is disposed.
                m_parent = parent;
            }

            /// <summary>
            /// Gets the GPIB interface number of the device.
            /// </summary>
            public Int16 HardwareInterfaceNumber
            {
                // The parent's disposal check runs before the cast, so a disposed parent throws
                // ObjectDisposedException rather than failing on null.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IGpib gpibMsg = m_parent.m_iMessage as IGpib;

                    // gpibMsg is not null here, because the wrapper is created only for IGpib
                    // sessions.
                    try
                    {
                        // Read from the live session on each call.
                        return gpibMsg.HardwareInterfaceNumber;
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
            /// Gets the primary GPIB address of the device.
            /// </summary>
            public Int16 PrimaryAddress
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IGpib gpibMsg = m_parent.m_iMessage as IGpib;

                    // The cast cannot fail for a wrapper created through Gpib.
                    try
                    {
                        // Read from the live session on each call.
                        return gpibMsg.PrimaryAddress;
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
            /// Gets the secondary GPIB address of the device.
            /// </summary>
            public Int16 SecondaryAddress
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IGpib gpibMsg = m_parent.m_iMessage as IGpib;

                    // The cast cannot fail for a wrapper created through Gpib.
                    try
                    {
                        // Read from the live session on each call.
                        return gpibMsg.SecondaryAddress;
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
            /// Gets the state of the GPIB REN (remote enable) line.
            /// </summary>
            public VisaLineState RenState
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IGpib gpibMsg = m_parent.m_iMessage as IGpib;

                    // The cast cannot fail for a wrapper created through Gpib.
                    try
                    {
                        // The enum is cast straight from the interop value, so the two enums must
                        // keep the same numbers.
                        return (VisaLineState)gpibMsg.RENState;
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
            /// Gets whether the device will (by default) perform a GPIB repeat addressing sequence. If this property
            /// is true, the device will perform a GPIB repeat addressing sequence whenever the Write operation is called.
            /// </summary>
            public bool RepeatAddressing
            {
                // Read-only here; this wrapper has no setter for it.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IGpib gpibMsg = m_parent.m_iMessage as IGpib;

                    // The cast cannot fail for a wrapper created through Gpib.
                    try
                    {
                        // Read from the live session on each call.
                        return gpibMsg.RepeatAddressingEnabled;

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
            /// Gets whether the device will (by default) perform a GPIB unaddressing sequence. If this property
            /// is true, the device will perform a GPIB unaddressing sequence whenever the Write operation is called.
            /// </summary>
            public bool Unaddressing
            {
                // Read-only here; this wrapper has no setter for it.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IGpib gpibMsg = m_parent.m_iMessage as IGpib;

                    // The cast cannot fail for a wrapper created through Gpib.
                    try
                    {
                        // Read from the live session on each call.
                        return gpibMsg.UnaddressingEnabled;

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
            /// Initiates the GPIB send local lockout (SLLO) message on the GPIB, which disables
            /// the GPIB local buttons and switches on the device.
            /// </summary>
            public void SendLocalLockout()
            {
                //////////////////////////////////////////////////////////////////////////
                m_parent.VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////
                IGpib gpibMsg = m_parent.m_iMessage as IGpib;

                // Same as calling ControlRen with the assert, address and LLO mode.
                try
                {
                    // Asserts REN, addresses the device and sends LLO in one call.
                    gpibMsg.ControlREN(RENControlConst.GPIB_REN_ASSERT_ADDRESS_LLO);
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
            /// Initiates the GPIB go to local (GTL) message on the GPIB, which enables
            /// the GPIB local buttons and switches on the device.
            /// </summary>
            public void SendGoToLocal()
            {
                //////////////////////////////////////////////////////////////////////////
                m_parent.VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////
                IGpib gpibMsg = m_parent.m_iMessage as IGpib;

                // Same as calling ControlRen with the address and GTL mode.
                try
                {
                    // Sends GTL to this device only.
                    gpibMsg.ControlREN(RENControlConst.GPIB_REN_ADDRESS_GTL);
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
            /// Specifies the state of the GPIB REN (remote enable) line and optionally the GPIB
            /// ATN (attention) line.
            /// </summary>
            /// <param name="mode">The state of the REN (and optionally ATN) line.</param>
            public void ControlRen(VisaRenControl mode)
            {
                //////////////////////////////////////////////////////////////////////////
                m_parent.VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////
                IGpib gpibMsg = m_parent.m_iMessage as IGpib;

                // The enum is cast directly, so VisaRenControl must keep the same numbers as
                // RENControlConst.
                try
                {
                    // Undefined values are passed on unchecked, and the session reports them as a
                    // COM error.
                    gpibMsg.ControlREN((RENControlConst)mode);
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
