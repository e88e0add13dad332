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
        /// Provides access to attributes and methods specific to the USB INSTR device specified
        /// in VISA Specification Chapter 3-10.
        /// </summary>
        public sealed class UsbInstr
        {
            /// <summary>
            /// Created only by DirectIO.Usb, which checks that the session implements IUsb first.
            /// </summary>
            internal UsbInstr(DirectIO parent)
            {
                // Every member reads through the parent, so the wrapper stops working once the
                // parent is disposed.
                m_parent = parent;
            }

            /// <summary>
            /// Initiates the USB send local lockout message on the USB which disables
            /// the USB local buttons and switches on the device.
            /// </summary>
            public void SendLocalLockout()
            {
                //////////////////////////////////////////////////////////////////////////
                m_parent.VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////
                IUsb usbMsg = m_parent.m_iMessage as IUsb;

                // usbMsg is not null here, because the wrapper is created only for IUsb sessions.
                try
                {
                    // Reuses the GPIB REN constant, since the USB interface takes the same control
                    // codes.
                    usbMsg.ControlREN(RENControlConst.GPIB_REN_ASSERT_ADDRESS_LLO);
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
            /// Initiates the USB go to local (GTL) message on the USB, which enables
            /// the USB local buttons and switches on the device.
            /// </summary>
            public void SendGoToLocal()
            {
                //////////////////////////////////////////////////////////////////////////
                m_parent.VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////
                IUsb usbMsg = m_parent.m_iMessage as IUsb;

                // The cast cannot fail for a wrapper created through Usb.
                try
                {
                    // Reuses the GPIB GTL constant with the USB interface.
                    usbMsg.ControlREN(RENControlConst.GPIB_REN_ADDRESS_GTL);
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
            /// Specifies the state of the USB REN (remote enable) line and optionally the USB
            /// ATN (attention) line.
            /// </summary>
            /// <param name="mode">The state of the REN (and optionally ATN) line.</param>
            public void ControlRen(VisaRenControl mode)
            {
                //////////////////////////////////////////////////////////////////////////
                m_parent.VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////
                IUsb usbMsg = m_parent.m_iMessage as IUsb;

                // The enum is cast directly, so VisaRenControl must keep the same numbers as
                // RENControlConst.
                try
                {
                    // Undefined values are passed on unchecked, and the session reports them as a
                    // COM error.
                    usbMsg.ControlREN((RENControlConst)mode);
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
            /// Gets whether the device is IEEE 488.2 compliant.
            /// </summary>
            public bool Is4882Compliant
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IUsb usbMsg = m_parent.m_iMessage as IUsb;

                    // The cast cannot fail for a wrapper created through Usb.
                    try
                    {
                        // Read from the live session on each call.
                        return usbMsg.Is4882Compliant;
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
            /// Gets the USB manufacturer ID of the device.
            /// </summary>
            public Int16 ManufacturerID
            {
                // Returned as a signed 16-bit value, so IDs above 0x7FFF read as negative numbers.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IUsb usbMsg = m_parent.m_iMessage as IUsb;

                    // The cast cannot fail for a wrapper created through Usb.
                    try
                    {
                        // Read from the live session on each call.
                        return usbMsg.ManufacturerID;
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
            /// Gets the manufacturer name of the device.
            /// </summary>
            public string ManufacturerName
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IUsb usbMsg = m_parent.m_iMessage as IUsb;

                    // The cast cannot fail for a wrapper created through Usb.
                    try
                    {
                        // Read from the live session on each call.
                        return usbMsg.ManufacturerName;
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
            /// Gets the USB model code of the device.
            /// </summary>
            public Int16 ModelCode
            {
                // Returned as a signed 16-bit value, so codes above 0x7FFF read as negative
                // numbers.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IUsb usbMsg = m_parent.m_iMessage as IUsb;

                    // The cast cannot fail for a wrapper created through Usb.
                    try
                    {
                        // Read from the live session on each call.
                        return usbMsg.ModelCode;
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
            /// Gets the model name of the device.
            /// </summary>
            public string ModelName
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IUsb usbMsg = m_parent.m_iMessage as IUsb;

                    // The cast cannot fail for a wrapper created through Usb.
                    try
                    {
                        // Read from the live session on each call.
                        return usbMsg.ModelName;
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
            /// Gets the hardware interface number of the device.
            /// </summary>
            public Int16 HardwareInterfaceNumber
            {
                // This is the board number, which is separate from UsbInterfaceNumber below.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IUsb usbMsg = m_parent.m_iMessage as IUsb;

                    // The cast cannot fail for a wrapper created through Usb.
                    try
                    {
                        // Read from the live session on each call.
                        return usbMsg.HardwareInterfaceNumber;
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
            /// Gets the USB interface number of the device.
            /// </summary>
            public Int16 UsbInterfaceNumber
            {
                // This is the interface number within the device, not the board number.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IUsb usbMsg = m_parent.m_iMessage as IUsb;

                    // The cast cannot fail for a wrapper created through Usb.
                    try
                    {
                        // Read from the live session on each call.
                        return usbMsg.UsbInterfaceNumber;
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
            /// Gets the USB serial number of the device.
            /// </summary>
            public string UsbSerialNumber
            {
                // Checked for disposal before the session is used.
                get
                {
                    //////////////////////////////////////////////////////////////////////////
                    m_parent.VerifyNotDisposed();
                    //////////////////////////////////////////////////////////////////////////
                    IUsb usbMsg = m_parent.m_iMessage as IUsb;

                    // The cast cannot fail for a wrapper created through Usb.
                    try
                    {
                        // Read from the live session on each call.
                        return usbMsg.UsbSerialNumber;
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
            /// Class-wide Member variables
            /// </summary>
            private DirectIO m_parent;


        }
    }
}
