using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using System.Globalization;
using Ivi.Visa.Interop;
using Agilent.Visa.Interop.RM;        // SRMClsClass
using Agilent.Visa.Interop.Usb;       // IUsb only

namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>
    /// Represents a VISA session to a message-based device, as specified in the VISA
    /// Specification, Chapter 3.
    /// </summary>
    /// <remarks>
    /// This class is a basic and full-featured high-level VISA instrument driver similar to a
    /// SICL or VISA COM instrument driver. This class encapsulates, simplifies, and adds features
    /// to the VISA Resource Manager, Session, and FormattedIO Interfaces as specified in the VISA
    /// Specification.
    /// </remarks>
    public sealed partial class DirectIO : MarshalByRefObject, IDisposable
    {
        // lock timeout
        private const int s_defaultWaitForLockTimeout = 2000;

        // these properties may not be supported by some resource types
        private const int s_defaultReadBufferSize = 1000;
        private const int s_defaultWriteBufferSize = 1000;

        // these properties are specified by VISA to have default, non-changeable, values
        private const char s_defaultTermChar = '\n';
        // these properties may not be supported by some resource types
        private const bool s_defaultFlushToEND = true;
        private const bool s_defaultSeekToBlock = false;

        // these properties are specific to this managed driver
        private const string s_defaultNewLine = "\n";
        private const string s_defaultListSeparator = ",";

        private static TraceSwitch s_traceSwitch =
            new TraceSwitch("Agilent.TMFramework.InstrumentIO.DirectIO", "Agilent T&M Framework Class Library Tracing");

        /// <summary>
        /// Initializes a new instance of the <b>DirectIO</b> class.
        /// </summary>
        /// <param name="address">
        /// The address of the message-based device according to the VISA Specification.
        /// </param>
        /// <remarks>
        /// <note type="implementnotes">
        /// Connects to the device using a VISA session to that device. The driver session to the
        /// device is unlocked and terminations are not enabled. The new line delimiter is initially
        /// set to '\n' and the read buffers to 1000 bytes.
        /// </note>
        /// </remarks>
        public DirectIO(string address) : this(address, false, s_defaultWaitForLockTimeout)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <b>DirectIO</b> class with optional device locking.
        /// </summary>
        /// <param name="address">
        /// The address of the message-based device according to the VISA Specification.
        /// </param>
        /// <param name="locked">
        /// True to lock the device for 2 seconds after which it is unlocked, and false for
        /// unlocked.
        /// </param>
        /// <remarks>
        /// <note type="implementnotes">
        /// Connects to the device using a VISA session to that device. If locked is specified,
        /// the driver session to the device is locked for 2 seconds after which it is unlocked;
        /// if unlocked is specified, the driver session to the device is unlocked. Terminations
        /// are not enabled. The new line delimiter is initially set to '\n' and the read buffers
        /// to 1000 bytes.
        /// </note>
        /// </remarks>
        public DirectIO(string address, bool locked) : this(address, locked, s_defaultWaitForLockTimeout)
        {
        }

        // performs driver initializations and establishes a VISA session to the device
        /// <summary>
        /// Initializes a new instance of the <b>DirectIO</b> class with optional device locking
        /// with a specified lock timeout in milliseconds.
        /// </summary>
        /// <param name="address">
        /// The address of the message-based device according to the VISA Specification.
        /// </param>
        /// <param name="locked">
        /// True to lock the device for waitForLockTimeout milliseconds after which it is unlocked,
        /// and false for unlocked.
        /// </param>
        /// <param name="waitForLockTimeout">
        /// The duration to lock the session if the locked flag is specified. A value of zero
        /// (0) causes the lock call to return immediately. A value of infinite (-1) suspends
        /// the lock call indefinitely.
        /// </param>
        /// <remarks>
        /// <note type="implementnotes">
        /// Connects to the device using a VISA session to that device. If locked is specified,
        /// the driver session to the device is locked for waitForLockTimeout milliseconds after
        /// which it is unlocked; if unlocked is specified, the driver session to the device is
        /// unlocked. Terminations are not enabled. The new line delimiter is initially set to
        /// '\n' and the read buffers to 1000 bytes.
        /// </note>
        /// </remarks>
        public DirectIO(string address, bool locked, int waitForLockTimeout)
        {
            // A null address is rejected before anything is traced or opened, so Dispose is never
            // reached with a half-built object from this path.
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            // Tracing is checked before formatting the message so that the string is only built
            // when info tracing is on.
            if (s_traceSwitch.TraceInfo)
            {
                LogTraceInfo(string.Format("creating instance ({0})", address));
            }

            // Held outside the try so the finally block can release the resource manager whether
            // Open succeeds or throws.
            IResourceManager rm = null;
            try
            {
                // Falls back to the address as given; it is replaced only when it parses and
                // carries an alias.
                string expandedResourceName = address;
                VisaResourceName vrn = VisaResourceName.TryParse(address);
                // An address that parses but has an empty alias is passed on unchanged rather than
                // expanded.
                if (vrn != null && vrn.Alias.Length > 0)
                {
                    expandedResourceName = vrn.UnaliasedExpandedResourceName;
                }

                // Both branches enforce the same rule: only INSTR resources may be opened,
                // whatever the interface.
                if (vrn != null)
                {
                    if (vrn.ResourceType != VisaResourceType.Instr)
                    {
                        throw new ArgumentException(SR.GetString(SR.InstrOnlySessionSupported), "address");
                    }
                }
                else
                {
                    // Addresses that do not parse as a resource name are still checked for
                    // resource type, so non-INSTR strings are refused before any COM object is
                    // created.
                    if (VisaResourceName.GetResourceTypeOfNonAlias(address) != VisaResourceType.Instr)
                    {
                        throw new ArgumentException(SR.GetString(SR.InstrOnlySessionSupported), "address");
                    }
                }

                // A fresh resource manager per instance; it is released in the finally block once
                // the session is open.
                rm = new SRMClsClass();
                // EXCLUSIVE_LOCK asks Open to lock the session, waiting up to waitForLockTimeout;
                // 0 returns at once and -1 waits without limit.
                AccessMode accessMode = locked ? AccessMode.EXCLUSIVE_LOCK : AccessMode.NO_LOCK;
                // The cast to IMessage means a session that is not message-based fails here with
                // InvalidCastException, which the COMException handler does not catch.
                m_iMessage = (IMessage)rm.Open(expandedResourceName, accessMode, waitForLockTimeout, string.Empty);
                // Termination is switched off before the character is set so that reads never stop
                // on the default character until a caller enables it.
                m_iMessage.TerminationCharacterEnabled = false;
                m_iMessage.TerminationCharacter = Convert.ToByte(s_defaultTermChar);

                // The formatted I/O object wraps the session; it must be attached before any
                // buffer size can be set on it.
                m_iFormattedIO = new FormattedIO488Class();
                m_iFormattedIO.IO = m_iMessage;
                // Both buffers start at 1000 bytes; callers can change them later with
                // SetReadBufferSize and SetWriteBufferSize.
                m_iFormattedIO.SetBufferSize(BufferMask.IO_IN_BUF, s_defaultReadBufferSize);
                m_iFormattedIO.SetBufferSize(BufferMask.IO_OUT_BUF, s_defaultWriteBufferSize);

                //////////////////////////////////////////////////////////////////////////
                // defaults for non-standard properties
                NewLine = s_defaultNewLine;
                // Set through the properties so that the null-to-default rule applies in one
                // place.
                ListSeparator = s_defaultListSeparator;

                // Stores the name the session reports, which is the normalized form rather than
                // the alias the caller passed.
                m_address = m_iMessage.ResourceName;
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                try
                {
                    // Dispose copes with partly built state because it tests each COM field for
                    // null before releasing it.
                    this.Dispose();
                }
                catch (Exception)
                {
                }

                // VISA errors are rethrown as VisaException; any other COM error keeps its
                // original stack through throw.
                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                if (convertedEx is VisaException)
                {
                    throw convertedEx;
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // release reference to Resource Manager interface, which will be automatically
                // recreated by the CLR when we destroy some of the objects, e.g. the Session
                if (rm != null)
                {
                    while (Marshal.IsComObject(rm) && Marshal.ReleaseComObject(rm) > 0);
                }
            }

            // Reached only when the session opened, since every failure above leaves by an
            // exception.
            if (s_traceSwitch.TraceInfo)
            {
                LogTraceInfo("instance created");
            }
        }

        /// <summary>
        /// Closes the session to this device and releases resources associated with it.
        /// </summary>
        public void Close()
        {
            // Close and Dispose are the same operation, so calling either more than once is
            // harmless.
            Dispose();
        }

        // IDisposable Members

        /// <summary>
        /// Releases the resources used by the <b>DirectIO</b> object.
        /// </summary>
        public void Dispose()
        {
            // check for destroyed object
            if (m_disposed)
            {
                // A second Dispose returns before the thread check, so it never throws even from
                // the SRQ thread.
                return;
            }

            // cannot call this from the Service Request thread
            Thread currentThread = Thread.CurrentThread;
            // The SRQ callback holds m_disposeSyncObj while it runs; disposing from that thread
            // would tear down the session under the running handler.
            if (currentThread == m_serviceRequestThread)
            {
                throw new InvalidOperationException(SR.GetString(SR.Ex_CantCallMethodOnSrqThread));
            }

            // The lock keeps Dispose from running at the same time as the SRQ callback, which
            // takes the same lock.
            lock (m_disposeSyncObj)
            {
                // Checked again inside the lock because another thread may have disposed between
                // the first check and taking the lock.
                if (!m_disposed)
                {
                    if (s_traceSwitch.TraceInfo)
                    {
                        LogTraceInfo("disposing");
                    }

                    // disable callback functions that might be triggered while we are
                    // destroying resources
                    m_serviceRequestDelegate = null;
                    // The handler is uninstalled before the session is closed, because
                    // uninstalling needs a live m_iMessage.
                    if (m_serviceRequestCallback != null && m_iMessage != null)
                    {
                        UninstallServiceRequestHandler();
                    }

                    // The formatted I/O object is detached and released before the session it
                    // wraps is closed.
                    if (m_iFormattedIO != null)
                    {
                        // Detaching IO drops the formatted I/O object's reference to the session
                        // before the session itself is released.
                        m_iFormattedIO.IO = null;

                        // release reference to FormattedIO interface
                        while (Marshal.IsComObject(m_iFormattedIO) && Marshal.ReleaseComObject(m_iFormattedIO) > 0);
                        // Nulled so that a later null test skips it if Dispose is entered again
                        // after an exception.
                        m_iFormattedIO = null;
                    }

                    // Closed after the formatted I/O is gone so that nothing else is still using
                    // the session.
                    if (m_iMessage != null)
                    {
                        // Close is called directly, so the session ends here even if other
                        // references to the COM object remain.
                        m_iMessage.Close();

                        // release reference to Message interface, which will automatically cause
                        // the Session to be closed if there are no other references to it
                        while (Marshal.IsComObject(m_iMessage) && Marshal.ReleaseComObject(m_iMessage) > 0);
                        // Nulled so the SRQ handler and UninstallServiceRequestHandler see no
                        // session.
                        m_iMessage = null;
                    }

                    // Set last, so that if a release step throws, the object stays undisposed and
                    // Dispose can be tried again.
                    m_disposed = true;

                    if (s_traceSwitch.TraceInfo)
                    {
                        LogTraceInfo("disposed");
                    }
                }
            }
        }

        /// <summary>
        /// Gets a <see cref="DirectIO.GpibInstr"/> object that enables applications to work
        /// specifically with a GPIB device.
        /// </summary>
        public GpibInstr Gpib
        {
            // Returns null rather than throwing when the session is not GPIB, so callers must test
            // the result.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                if (m_iMessage is IGpib)
                {
                    // A new wrapper is returned on each call; it holds only the parent, so all
                    // state stays in the session.
                    return new GpibInstr(this);
                }
                else
                {
                    // Null means the session has no IGpib interface.
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a <see cref="DirectIO.SerialInstr"/> object that enables applications to work
        /// specifically with an Asynchronous Serial device.
        /// </summary>
        public SerialInstr Serial
        {
            // Returns null rather than throwing when the session is not serial, so callers must
            // test the result.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                if (m_iMessage is ISerial)
                {
                    // A new wrapper is returned on each call; it reads every value from the parent
                    // session.
                    return new SerialInstr(this);
                }
                else
                {
                    // Null means the session has no ISerial interface.
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a <see cref="DirectIO.TcpipInstr"/> object that enables applications to work
        /// specifically with a TCP/IP device.
        /// </summary>
        public TcpipInstr Tcpip
        {
            // Returns null rather than throwing when the session is not a TCP/IP instrument.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                if (m_iMessage is ITcpipInstr)
                {
                    // A new wrapper is returned on each call; it reads every value from the parent
                    // session.
                    return new TcpipInstr(this);
                }
                else
                {
                    // Null means the session has no ITcpipInstr interface.
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a <see cref="DirectIO.UsbInstr"/> object that enables applications to work
        /// specifically with a USB device.
        /// </summary>
        public UsbInstr Usb
        {
            // Returns null rather than throwing when the session is not USB.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                if (m_iMessage is IUsb)
                {
                    // A new wrapper is returned on each call; it reads every value from the parent
                    // session.
                    return new UsbInstr(this);
                }
                else
                {
                    // Null means the session has no IUsb interface.
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a VisaInterfaceType enum specifying the type of the hardware interface.
        /// </summary>
        public VisaInterfaceType HardwareInterfaceType
        {
            // The enum is cast straight from the interop value, so the two enums must keep the
            // same numbers.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // Read from the live session on every call; nothing is cached.
                    return (VisaInterfaceType)m_iMessage.HardwareInterfaceType;
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
        }

        /// <summary>
        /// Gets the lock status of a session.
        /// </summary>
        public bool Locked
        {
            // Any lock state other than NO_LOCK counts as locked, including a shared lock.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // Read from the session on each call, so it reflects locks taken by Lock or at
                    // open.
                    return (m_iMessage.LockState == AccessMode.NO_LOCK ? false : true);
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
        }

        /// <summary>
        /// Gets the address of the device. The address is in normalized syntax and has been
        /// converted from an alias if necessary.
        /// </summary>
        public string Address
        {
            // Reads the live name from the session instead of m_address, so a disposed object
            // throws here.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // This is the same normalized name stored in m_address at open.
                    return m_iMessage.ResourceName;
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
        }

        /// <summary>
        /// Gets and sets the time to wait for an I/O operation to complete before returning a
        /// timeout error code. A value of zero disables all timeout (normal) encounters.
        /// </summary>
        public int Timeout
        {
            // The value is in milliseconds and is passed straight through to the session.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // Read from the session on each call; nothing is cached.
                    return m_iMessage.Timeout;
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
            // No range check here; the session decides which values it accepts and reports errors
            // as COM exceptions.
            set
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // Applies to both buffered and unbuffered I/O, since both go through this
                    // session.
                    m_iMessage.Timeout = value;
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
        }

        /// <summary>
        /// Gets the last VISA status code for this thread. The status code returned does not
        /// reflect the status of any asynchronous operations.
        /// </summary>
        public VisaStatus LastStatus
        {
            // The raw HRESULT is converted first, so error codes match those carried by
            // VisaException.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // Goes through the same mapping as exceptions, so facility-4 codes are
                    // remapped before the cast.
                    int errorCode = ConvertHResultToVisaStatusCode(m_iMessage.LastStatus);
                    // Codes that are not mapped pass through unchanged and may not be defined
                    // VisaStatus values.
                    return (VisaStatus)errorCode;
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
        }

        /// <summary>
        /// Gets and sets the termination character. This character is used in ASCII message transactions.
        /// </summary>
        public char TerminationCharacter
        {
            // The session stores a byte; it is widened to a char here.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // Byte to char is a direct widening, so values 0 to 255 map one to one.
                    return Convert.ToChar(m_iMessage.TerminationCharacter);
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
            // Setting the character does not enable it; TerminationCharacterEnabled controls that
            // separately.
            set
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // Convert.ToByte throws OverflowException for chars above 255, and that
                    // exception is not caught here.
                    m_iMessage.TerminationCharacter = Convert.ToByte(value);
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
        }

        /// <summary>
        /// Gets and sets whether the termination character is enabled for read operations.
        /// </summary>
        public bool TerminationCharacterEnabled
        {
            // False after open, because the constructor switches it off.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // Read(bool) also looks at this value to decide which characters to trim.
                    return m_iMessage.TerminationCharacterEnabled;
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
            // When enabled, reads stop at the termination character, and Read trims it from the
            // end as well.
            set
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // Passed straight to the session; the change affects all later reads.
                    m_iMessage.TerminationCharacterEnabled = value;
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
        }

        // m_autoFlush       Default: true;   Valid = { true, false } 
        // Flush and Unbuffered I/O operations are not affected by this property.
        /// <summary>
        /// Gets and sets whether the formatted I/O methods automatically flushes the write
        /// buffer after each write operation.
        /// </summary>
        public bool AutoFlush
        {
            // Works after disposal, since this property is a plain field access.
            get
            {
                // Also passed as the flush flag to ReadNumber and ReadIEEEBlock, so reads depend
                // on it too.
                return m_autoFlush;
            }
            // When false, formatted writes stay in the write buffer until FlushWrite is called.
            set
            {
                // Takes effect on the next formatted write or read, with no effect on data already
                // buffered.
                m_autoFlush = value;
            }
        }

        // m_newLine         true;            Valid = { "\n", "\r", "\r\n" } 
        /// <summary>
        /// Gets and sets a value that specifies the line terminator. The line terminator can be
        /// any string. The default NewLine value is '\n'.
        /// </summary>
        /// <remarks>
        /// Unlike a hardware termination character, the NewLine delimiter does not set EOT. The
        /// NewLine delimiter is used by the driver's WriteLine, WriteLineFormat, and
        /// Read methods.
        /// </remarks>
        public string NewLine
        {
            // Works after disposal, since this property is a plain field access.
            get
            {
                // Never null, because the setter replaces null with "\n".
                return m_newLine;
            }
            // Any string is accepted, including an empty one, which makes WriteLine the same as
            // Write.
            set
            {
                // Null falls back to the default instead of throwing, so the WriteLine overloads
                // never append "null".
                if (value == null)
                {
                    // Null resets to "\n", the same value set at open.
                    m_newLine = s_defaultNewLine;
                }
                else
                {
                    // The value is used as given; it is not checked against any allowed set.
                    m_newLine = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the list separator used to separate list elements in the formatted
        /// I/O methods WriteList and ReadList.
        /// </summary>
        public string ListSeparator
        {
            // Works after disposal, since this property is a plain field access.
            get
            {
                // Never null, because the setter replaces null with ",".
                return m_listSeparator;
            }
            // Used both when writing and when reading lists, so the two directions must agree with
            // the instrument.
            set
            {
                // Null falls back to the default instead of throwing.
                if (value == null)
                {
                    // Null resets to ",", the same value set at open.
                    m_listSeparator = s_defaultListSeparator;
                }
                else
                {
                    // The value is used as given, including an empty or multi-character separator.
                    m_listSeparator = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the current instrument byte order used when WriteNumbers or ReadNumbers
        /// are executed.
        /// </summary>
        public InstrumentByteOrder InstrumentByteOrder
        {
            // Maps the formatted I/O flag to the enum; any value other than BigEndian counts as
            // little-endian when set.
            get
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // The flag is read from the formatted I/O object on each call; nothing is
                    // cached.
                    if (m_iFormattedIO.InstrumentBigEndian == true)
                    {
                        // True in the flag means big-endian.
                        return InstrumentByteOrder.BigEndian;
                    }
                    else
                    {
                        // Any other state is reported as little-endian.
                        return InstrumentByteOrder.LittleEndian;
                    }
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
            // Affects binary block reads and writes; ASCII number and list I/O do not use it.
            set
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                try
                {
                    // Only BigEndian sets the flag; every other enum value clears it.
                    if (value == InstrumentByteOrder.BigEndian)
                    {
                        // Later block transfers swap bytes to match a big-endian instrument.
                        m_iFormattedIO.InstrumentBigEndian = true;
                    }
                    else
                    {
                        // Any value that is not BigEndian, including ones not defined in the enum,
                        // clears the flag.
                        m_iFormattedIO.InstrumentBigEndian = false;
                    }
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
        }

        /// <summary>
        /// Returns whether a specific VISA resource name is a valid instrument message based resource string and
        /// is supported by the managed driver.
        /// </summary>
        /// <param name="resourceName">A specific VISA resource name</param>
        /// <returns>True if resourceName is a valid and supported instrument, False otherwise.</returns>
        public static bool SupportsVisaResourceName(string resourceName)
        {
            // Null throws, but a string that does not parse simply returns false.
            if (resourceName == null)
            {
                // Null is treated as a caller error rather than as an unsupported name.
                throw new ArgumentNullException("resourceName");
            }

            // Unlike the constructor, a name that does not parse is never checked by type here, so
            // it is reported as unsupported.
            VisaResourceName vrn = VisaResourceName.TryParse(resourceName);
            // A name that does not parse skips straight to returning false.
            if (vrn != null)
            {
                // valid message based resource string must be GPIB, TCPIP, ASRL, or USB
                VisaInterfaceType interfaceType = vrn.InterfaceType;
                // Only these four interfaces have wrapper classes in this type, so any other
                // interface is refused even if it is INSTR.
                if (interfaceType == VisaInterfaceType.Gpib ||
                    interfaceType == VisaInterfaceType.TcpIp ||
                    interfaceType == VisaInterfaceType.Asrl ||
                    interfaceType == VisaInterfaceType.Usb)
                {
                    // valid message based resource string must end with INSTR_RESOURCE_CLASS
                    VisaResourceType resourceType = vrn.ResourceType;
                    // Both the interface and the resource type must match before the name counts
                    // as supported.
                    if (resourceType == VisaResourceType.Instr)
                    {
                        // resource name is valid
                        return true;
                    }
                }
            }

            // resource name is not valid
            return false;
        }

        /// <summary>
        /// Lock the device so that other sessions cannot access it.
        /// </summary>
        public void Lock()
        {
            // Waits up to 2000 ms, the same default the constructors use.
            Lock(s_defaultWaitForLockTimeout);
        }

        /// <summary>
        /// Lock the device so that other sessions cannot access it.
        /// </summary>
        /// <param name="timeout">
        /// The duration to lock the session. A value of zero (0) causes the lock
        /// call to return immediately. A value of infinite (-1) suspends the lock
        /// call indefinitely.
        /// </param>
        public void Lock(int timeout)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // Always an exclusive lock; a shared lock cannot be requested through this method.
                m_iMessage.LockRsrc(AccessMode.EXCLUSIVE_LOCK, timeout, string.Empty);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlock the device.
        /// </summary>
        public void Unlock()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // Releases a lock from Lock or from opening with locked set; what happens without
                // a lock is decided by the session.
                m_iMessage.UnlockRsrc();
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Invokes a trigger on this instrument session.
        /// </summary>
        public void AssertTrigger()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // Uses the default protocol; no other protocol can be chosen through this method.
                m_iMessage.AssertTrigger(TriggerProtocol.TRIG_PROT_DEFAULT);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Clears this device.
        /// </summary>
        public void Clear()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // Acts on the session directly; the formatted I/O buffers are not flushed by this
                // call.
                m_iMessage.Clear();
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads a status byte of the specified instrument session.
        /// </summary>
        /// <returns>The value of the status register.</returns>
        public Int16 ReadStatusByte()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // The SRQ handler calls this too, so a VisaException here during SRQ is caught
                // there and ends that event.
                return m_iMessage.ReadSTB();
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets the read buffer size.
        /// </summary>
        /// <param name="size">The size in bytes of the read buffer.</param>
        /// <remarks>
        /// <note type="note">
        /// Not all resource types support read and write buffers. The implementation of the
        /// managed driver can either simulate the buffering or always ignore calls to the
        /// SetReadBufferSize and SetWriteBufferSize properties.
        /// </note>
        /// </remarks>
        public void SetReadBufferSize(int size)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            if (size < 0)
            {
                // Zero gets past this check; only negative sizes are refused here.
                // The message is looked up only on failure, so the common path does no resource
                // lookup.
                throw new ArgumentOutOfRangeException("size", size, SR.GetString(SR.Arg_MustBeGreaterThanZero));
            }

            // The size is applied to the formatted I/O read buffer, not to the session's low-level
            // buffer.
            try
            {
                // Whether zero or very large sizes are accepted is up to the formatted I/O object.
                m_iFormattedIO.SetBufferSize(BufferMask.IO_IN_BUF, size);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets the write buffer size.
        /// </summary>
        /// <param name="size">The size in bytes of the write buffer.</param>
        /// <remarks>
        /// <note type="note">
        /// Not all resource types support read and write buffers. The implementation of the
        /// managed driver can either simulate the buffering or always ignore calls to the
        /// SetReadBufferSize and SetWriteBufferSize properties.
        /// </note>
        /// </remarks>
        public void SetWriteBufferSize(int size)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            if (size < 0)
            {
                // Zero gets past this check; only negative sizes are refused here.
                // The message is looked up only on failure, so the common path does no resource
                // lookup.
                throw new ArgumentOutOfRangeException("size", size, SR.GetString(SR.Arg_MustBeGreaterThanZero));
            }

            // The size is applied to the formatted I/O write buffer, not to the session's
            // low-level buffer.
            try
            {
                // Whether zero or very large sizes are accepted is up to the formatted I/O object.
                m_iFormattedIO.SetBufferSize(BufferMask.IO_OUT_BUF, size);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        // Formatted I/O

        /// <summary>
        /// Clears the contents of the read buffer.
        /// </summary>
        public void FlushRead()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // Discards buffered input, so a read after this starts from the device.
                m_iFormattedIO.FlushRead();
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Flushes the contents of the write buffer to the device and specifies that the END
        /// indicator is sent with the last byte.
        /// </summary>
        /// <remarks>
        /// <note type="note">
        /// Not all resource types support read and write buffers. The implementation of the
        /// managed driver can either simulate the buffering or always ignore calls to the
        /// SetReadBufferSize and SetWriteBufferSize properties.
        /// </note>
        /// </remarks>
        public void FlushWrite()
        {
            FlushWrite(s_defaultFlushToEND);
        }

        /// <summary>
        /// Flushes the contents of the write buffer to the device with an optional send END .
        /// </summary>
        /// <param name="sendEnd">
        /// If true, send END indicator with last byte of write buffer, otherwise, if false
        /// do not send END indicator.
        /// </param>
        /// <remarks>
        /// <note type="note">
        /// Not all resource types support read and write buffers. The implementation of the
        /// managed driver can either simulate the buffering or always ignore calls to the
        /// SetReadBufferSize and SetWriteBufferSize properties.
        /// </note>
        /// </remarks>
        public void FlushWrite(bool sendEnd)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // With sendEnd false, the instrument may wait for more data before acting on the
                // command.
                m_iFormattedIO.FlushWrite(sendEnd);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes an instrument command.
        /// </summary>
        /// <param name="value">The string data to write. The command must be terminated with a newline.</param>
        public void Write(string value)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            if (value == null)
            {
                // Null is refused, but an empty string is written and, with AutoFlush, flushed
                // with END.
                throw new ArgumentNullException("value");
            }

            // One try block covers both the buffered write and the flush, so a failure in either
            // is converted the same way.
            try
            {
                // NewLine is not appended here; the caller must include any terminator, or use
                // WriteLine.
                m_iFormattedIO.WriteString(value, false);
                // Without this flush the text stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each Write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes a formatted instrument command.
        /// </summary>
        /// <param name="format">
        /// A composite format string as defined in the .NET Framework Class Library.
        /// </param>
        /// <param name="arg0">An object to format. The command must be terminated with a newline.</param>
        public void Write(string format, object arg0)
        {
            // The array is built here so that the params overload does all checking and
            // formatting.
            object[] args = { arg0 };
            // A null arg0 is wrapped in the array, so it reaches string.Format as an empty
            // argument rather than tripping the args null check.
            Write(format, args);
        }

        /// <summary>
        /// Writes a formatted instrument command.
        /// </summary>
        /// <param name="format">
        /// A composite format string as defined in the .NET Framework Class Library.
        /// </param>
        /// <param name="arg0">An object to format.</param>
        /// <param name="arg1">An object to format.</param>
        /// <remarks>
        /// The command must be terminated with a newline.
        /// </remarks>
        public void Write(string format, object arg0, object arg1)
        {
            // Both arguments go into a new array, so null values are formatted as empty rather
            // than rejected.
            object[] args = { arg0, arg1 };
            // All checks and formatting happen in the params overload.
            Write(format, args);
        }

        /// <summary>
        /// Writes a formatted instrument command.
        /// </summary>
        /// <param name="format">
        /// A composite format string as defined in the .NET Framework Class Library.
        /// </param>
        /// <param name="arg0">An object to format.</param>
        /// <param name="arg1">An object to format.</param>
        /// <param name="arg2">An object to format.</param>
        /// <remarks>
        /// The command must be terminated with a newline.
        /// </remarks>
        public void Write(string format, object arg0, object arg1, object arg2)
        {
            // All three arguments go into a new array, so null values are formatted as empty
            // rather than rejected.
            object[] args = { arg0, arg1, arg2 };
            // All checks and formatting happen in the params overload.
            Write(format, args);
        }

        /// <summary>
        /// Writes a formatted instrument command.
        /// </summary>
        /// <param name="format">
        /// A composite format string as defined in the .NET Framework Class Library.
        /// </param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        /// <remarks>
        /// The command must be terminated with a newline.
        /// </remarks>
        public void Write(string format, params object[] args)
        {
            // Both checks run before the disposal check, so argument errors come first even on a
            // disposed object.
            if (format == null)
            {
                // A null format is refused here rather than inside string.Format.
                throw new ArgumentNullException("format");
            }
            // Only a null array is refused; null items inside it are formatted as empty strings.
            if (args == null)
            {
                // Callers get this exception only when they pass a null array themselves.
                throw new ArgumentNullException("args");
            }

            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // Invariant culture keeps decimal points as '.', since instruments expect that and
                // a local culture might use ','. For example, 1.5 is sent as "1.5", not "1,5". A
                // bad format throws FormatException, which is not converted.
                string value = string.Format(CultureInfo.InvariantCulture, format, args);

                // As in Write(string), no terminator is added here.
                m_iFormattedIO.WriteString(value, false);
                // Without this flush the text stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each Write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the line terminator; equivalent to Write(NewLine) and
        /// WriteLine(string.Empty).
        /// </summary>
        public void WriteLine()
        {
            // Sends only the terminator and, with AutoFlush, flushes with END.
            Write(m_newLine);
        }

        /// <summary>
        /// Writes an instrument command followed by the line terminator.
        /// </summary>
        /// <param name="value">The data to write. The command must be terminated with a newline.</param>
        /// <remarks>
        /// Equivalent to Write(value + NewLine). The line terminator NewLine is property.
        /// </remarks>
        public void WriteLine(string value)
        {
            // A null value is concatenated as empty, so WriteLine(null) sends just the terminator
            // instead of throwing.
            Write(value + m_newLine);
        }

        /// <summary>
        /// Writes a formatted instrument command followed by the line terminator.
        /// </summary>
        /// <param name="format">
        /// A composite format string as defined in the .NET Framework Class Library.
        /// </param>
        /// <param name="arg0">An object to format. The command must be terminated with a newline.</param>
        /// <remarks>
        /// Equivalent to Write(format + NewLine, arg0). The line terminator NewLine is property.
        /// </remarks>
        public void WriteLine(string format, object arg0)
        {
            // The terminator is appended to the format, so a NewLine holding '{' or '}' would be
            // read as format syntax.
            object[] args = { arg0 };
            // All checks and formatting happen in the params overload.
            Write(format + m_newLine, args);
        }

        /// <summary>
        /// Writes a formatted instrument command followed by the line terminator.
        /// </summary>
        /// <param name="format">
        /// A composite format string as defined in the .NET Framework Class Library.
        /// </param>
        /// <param name="arg0">An object to format.</param>
        /// <param name="arg1">An object to format.</param>
        /// <remarks>
        /// Equivalent to Write(format + NewLine, arg0, arg1). The command must be terminated with
        /// a newline. The line terminator NewLine is property.
        /// </remarks>
        public void WriteLine(string format, object arg0, object arg1)
        {
            // The terminator is appended to the format, so braces in NewLine would be read as
            // format syntax.
            object[] args = { arg0, arg1 };
            // All checks and formatting happen in the params overload.
            Write(format + m_newLine, args);
        }

        /// <summary>
        /// Writes a formatted instrument command followed by the line terminator.
        /// </summary>
        /// <param name="format">
        /// A composite format string as defined in the .NET Framework Class Library.
        /// </param>
        /// <param name="arg0">An object to format.</param>
        /// <param name="arg1">An object to format.</param>
        /// <param name="arg2">An object to format.</param>
        /// <remarks>
        /// Equivalent to Write(format + NewLine, arg0, arg1, arg2). The command must be terminated
        /// with a newline. The line terminator NewLine is property.
        /// </remarks>
        public void WriteLine(string format, object arg0, object arg1, object arg2)
        {
            // The terminator is appended to the format, so braces in NewLine would be read as
            // format syntax.
            object[] args = { arg0, arg1, arg2 };
            // All checks and formatting happen in the params overload.
            Write(format + m_newLine, args);
        }

        /// <summary>
        /// Writes a formatted instrument command followed by the line terminator.
        /// </summary>
        /// <param name="format">
        /// A composite format string as defined in the .NET Framework Class Library.
        /// </param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        /// <remarks>
        /// Equivalent to Write(format + NewLine, args). The command must be terminated with a
        /// newline. The line terminator NewLine is property.
        /// </remarks>
        public void WriteLine(string format, params object[] args)
        {
            // A null format concatenates to just the terminator, so the null check in Write never
            // fires on this path.
            Write(format + m_newLine, args);
        }

        /// <summary>
        /// Writes the byte value as an IEEE 488.2 digital data in ASCII format.
        /// </summary>
        public void WriteNumber(byte value)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // The type code tells the formatter how to render the value; only the instrument
                // text goes out.
                m_iFormattedIO.WriteNumber(value, IEEEASCIIType.ASCIIType_UI1, false);
                // Without this flush the number stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the short (Int16) value as an IEEE 488.2 digital data in ASCII format.
        /// </summary>
        public void WriteNumber(short value)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // The I2 code matches the 16-bit argument type.
                m_iFormattedIO.WriteNumber(value, IEEEASCIIType.ASCIIType_I2, false);
                // Without this flush the number stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the int (Int32) value as an IEEE 488.2 digital data in ASCII format.
        /// </summary>
        public void WriteNumber(int value)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // The I4 code matches the 32-bit argument type.
                m_iFormattedIO.WriteNumber(value, IEEEASCIIType.ASCIIType_I4, false);
                // Without this flush the number stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the float (Single) value as an IEEE 488.2 digital data in ASCII format.
        /// </summary>
        public void WriteNumber(float value)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // The R4 code matches single precision; the text is produced by the formatter, not
                // by .NET culture rules.
                m_iFormattedIO.WriteNumber(value, IEEEASCIIType.ASCIIType_R4, false);
                // Without this flush the number stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the double (Double) value as an IEEE 488.2 digital data in ASCII format.
        /// </summary>
        public void WriteNumber(double value)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // The R8 code matches double precision.
                m_iFormattedIO.WriteNumber(value, IEEEASCIIType.ASCIIType_R8, false);
                // Without this flush the number stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the numeric value as an IEEE 488.2 digital data in ASCII format.
        /// </summary>
        public void WriteNumber(object value)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // Any lets the formatter pick the format from the runtime type; there is no null
                // check, so null goes to the formatter as is.
                m_iFormattedIO.WriteNumber(value, IEEEASCIIType.ASCIIType_Any, false);
                // Without this flush the number stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 list data in ASCII format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in list format.</param>
        public void WriteList(byte[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty array passes this check and is handed to the formatter.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the list write and the flush.
            try
            {
                // The ref parameter of WriteList needs an object variable, so the array is boxed
                // into a local first.
                object oData = data;
                // The type code must match the array's element type.
                const IEEEASCIIType dataType = IEEEASCIIType.ASCIIType_UI1;
                // Items are joined with ListSeparator. For example, {1,2,3} with "," is sent as
                // "1,2,3". No NewLine is added.
                m_iFormattedIO.WriteList(ref oData, dataType, m_listSeparator, false);

                // Without this flush the list stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each list write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 list data in ASCII format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in list format.</param>
        public void WriteList(short[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty array passes this check and is handed to the formatter.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the list write and the flush.
            try
            {
                // The ref parameter needs an object variable.
                object oData = data;
                // I2 matches short elements.
                const IEEEASCIIType dataType = IEEEASCIIType.ASCIIType_I2;
                // Items are joined with ListSeparator; no terminator is added.
                m_iFormattedIO.WriteList(ref oData, dataType, m_listSeparator, false);

                // Without this flush the list stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each list write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 list data in ASCII format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in list format.</param>
        public void WriteList(int[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty array passes this check and is handed to the formatter.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the list write and the flush.
            try
            {
                // The ref parameter needs an object variable.
                object oData = data;
                // I4 matches int elements.
                const IEEEASCIIType dataType = IEEEASCIIType.ASCIIType_I4;
                // Items are joined with ListSeparator; no terminator is added.
                m_iFormattedIO.WriteList(ref oData, dataType, m_listSeparator, false);

                // Without this flush the list stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each list write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 list data in ASCII format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in list format.</param>
        public void WriteList(float[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty array passes this check and is handed to the formatter.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the list write and the flush.
            try
            {
                // The ref parameter needs an object variable.
                object oData = data;
                // R4 matches float elements.
                const IEEEASCIIType dataType = IEEEASCIIType.ASCIIType_R4;
                // Items are joined with ListSeparator; no terminator is added.
                m_iFormattedIO.WriteList(ref oData, dataType, m_listSeparator, false);

                // Without this flush the list stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each list write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 list data in ASCII format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in list format.</param>
        public void WriteList(double[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty array passes this check and is handed to the formatter.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the list write and the flush.
            try
            {
                // The ref parameter needs an object variable.
                object oData = data;
                // R8 matches double elements.
                const IEEEASCIIType dataType = IEEEASCIIType.ASCIIType_R8;
                // Items are joined with ListSeparator; no terminator is added.
                m_iFormattedIO.WriteList(ref oData, dataType, m_listSeparator, false);

                // Without this flush the list stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each list write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple strings as IEEE 488.2 list data in ASCII format.
        /// </summary>
        /// <param name="data">The array of string values to write in list format.</param>
        public void WriteList(string[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // Only the array is checked; null strings inside it go to the formatter as they
                // are.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the list write and the flush.
            try
            {
                // The ref parameter needs an object variable.
                object oData = data;
                // BSTR sends the strings as text; a separator inside a string is not escaped.
                const IEEEASCIIType dataType = IEEEASCIIType.ASCIIType_BSTR;
                // Items are joined with ListSeparator; no terminator is added.
                m_iFormattedIO.WriteList(ref oData, dataType, m_listSeparator, false);

                // Without this flush the list stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each list write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 list data in ASCII format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in list format.</param>
        public void WriteList(object[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // Only the array is checked; its items may be of mixed types.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the list write and the flush.
            try
            {
                // The ref parameter needs an object variable.
                object oData = data;
                // Any lets the formatter choose a format for each item from its runtime type.
                const IEEEASCIIType dataType = IEEEASCIIType.ASCIIType_Any;
                // Items are joined with ListSeparator; no terminator is added.
                m_iFormattedIO.WriteList(ref oData, dataType, m_listSeparator, false);

                // Without this flush the list stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so each list write ends one message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 definite length arbitrary block data format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in IEEE format.</param>
        /// <remarks>
        /// <note type="note">
        /// This is the default syntax used by SCPI command arguments as specified by IEEE 488.2,
        /// e.g. &lt block_length &gt &lt data_byte(1) &gt &lt data_byte(2) &gt ...
        /// </note>
        /// </remarks>
        public void WriteIeeeBlock(byte[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty array passes this check and is written as a block.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the block write and the flush.
            try
            {
                // With an empty header, only the block is sent, so any command text must already
                // be written before this call.
                string header = string.Empty;
                // The array is passed boxed as an object, as the interop call expects.
                // The formatter adds the '#' length prefix; the caller passes only the data.
                m_iFormattedIO.WriteIEEEBlock(header, data, false);

                // Without this flush the block stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so the block ends the message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 definite length arbitrary block data format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in IEEE format.</param>
        /// <remarks>
        /// <note type="note">
        /// This is the default syntax used by SCPI command arguments as specified by IEEE 488.2,
        /// e.g. &lt block_length &gt &lt data_byte(1) &gt &lt data_byte(2) &gt ...
        /// </note>
        /// </remarks>
        public void WriteIeeeBlock(Int16[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty array passes this check and is written as a block.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the block write and the flush.
            try
            {
                // With an empty header, only the block is sent.
                string header = string.Empty;
                // The array is passed boxed; its element type sets the width of each item in the
                // block.
                // Byte order follows InstrumentByteOrder because each item is wider than one byte.
                m_iFormattedIO.WriteIEEEBlock(header, data, false);

                // Without this flush the block stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so the block ends the message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 definite length arbitrary block data format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in IEEE format.</param>
        /// <remarks>
        /// <note type="note">
        /// This is the default syntax used by SCPI command arguments as specified by IEEE 488.2,
        /// e.g. &lt block_length &gt &lt data_byte(1) &gt &lt data_byte(2) &gt ...
        /// </note>
        /// </remarks>
        public void WriteIeeeBlock(Int32[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty array passes this check and is written as a block.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the block write and the flush.
            try
            {
                // With an empty header, only the block is sent.
                string header = string.Empty;
                // The array is passed boxed; its element type sets the width of each item in the
                // block.
                // Byte order follows InstrumentByteOrder for these 4-byte items.
                m_iFormattedIO.WriteIEEEBlock(header, data, false);

                // Without this flush the block stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so the block ends the message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 definite length arbitrary block data format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in IEEE format.</param>
        /// <remarks>
        /// <note type="note">
        /// This is the default syntax used by SCPI command arguments as specified by IEEE 488.2,
        /// e.g. &lt block_length &gt &lt data_byte(1) &gt &lt data_byte(2) &gt ...
        /// </note>
        /// </remarks>
        public void WriteIeeeBlock(float[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty array passes this check and is written as a block.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the block write and the flush.
            try
            {
                // With an empty header, only the block is sent.
                string header = string.Empty;
                // The array is passed boxed; its element type sets the width of each item in the
                // block.
                // Byte order follows InstrumentByteOrder for these 4-byte items.
                m_iFormattedIO.WriteIEEEBlock(header, data, false);

                // Without this flush the block stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so the block ends the message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes multiple numerics as IEEE 488.2 definite length arbitrary block data format.
        /// </summary>
        /// <param name="data">The array of numeric values to write in IEEE format.</param>
        /// <remarks>
        /// <note type="note">
        /// This is the default syntax used by SCPI command arguments as specified by IEEE 488.2,
        /// e.g. &lt block_length &gt &lt data_byte(1) &gt &lt data_byte(2) &gt ...
        /// </note>
        /// </remarks>
        public void WriteIeeeBlock(double[] data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty array passes this check and is written as a block.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the block write and the flush.
            try
            {
                // With an empty header, only the block is sent.
                string header = string.Empty;
                // The array is passed boxed; its element type sets the width of each item in the
                // block.
                // Byte order follows InstrumentByteOrder for these 8-byte items.
                m_iFormattedIO.WriteIEEEBlock(header, data, false);

                // Without this flush the block stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so the block ends the message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes string as an IEEE 488.2 definite length arbitrary ASCII bytes block.
        /// </summary>
        /// <param name="data">
        /// The string represented as a sequence of 1-byte ASCII characters to write in IEEE format.
        /// </param>
        /// <remarks>
        /// <note type="note">
        /// This is the default syntax used by SCPI command arguments as specified by IEEE 488.2,
        /// e.g. &lt block_length &gt &lt data_byte(1) &gt &lt data_byte(2) &gt ...
        /// </note>
        /// </remarks>
        public void WriteIeeeBlock(string data)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////
            if (data == null)
            {
                // An empty string passes this check and is written as a block with no data.
                throw new ArgumentNullException("data");
            }

            // One try block covers both the block write and the flush.
            try
            {
                // ASCII encoding turns each char above 127 into '?', so the block has one byte per
                // char. For example, "AB" becomes 2 bytes.
                byte[] bytes = Encoding.ASCII.GetBytes(data);
                // With an empty header, only the block is sent.
                string header = string.Empty;
                // The block length follows the encoded byte count, which equals the string length.
                // Sent as bytes, so byte order does not apply.
                m_iFormattedIO.WriteIEEEBlock(header, bytes, false);

                // Without this flush the block stays in the write buffer until FlushWrite is
                // called.
                if (m_autoFlush == true)
                {
                    // Flushes with END, so the block ends the message when AutoFlush is on.
                    m_iFormattedIO.FlushWrite(s_defaultFlushToEND);
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads and returns a string terminated by a newline delimiter.
        /// </summary>
        /// <returns>The string read, with trailing newline stripped.</returns>
        public string Read()
        {
            // The default trims trailing CR, LF and, when enabled, the termination character.
            return Read(true);
        }

        /// <summary>
        /// Reads and returns a string with the trailing newline delimiter stripped optionally.
        /// </summary>
        /// <param name="trimEnd">
        /// If true, trailing newline delimiter and other whitespace is stripped from the string.
        /// </param>
        /// <returns>The string read.</returns>
        public string Read(bool trimEnd)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // Reads one response string; the point where it stops is set by the formatted I/O
                // object and the session settings.
                string value = m_iFormattedIO.ReadString();
                // With trimEnd false, the string comes back exactly as read.
                if (trimEnd == true)
                {
                    // Only line-end characters are trimmed; spaces and tabs are kept.
                    char[] whitespaceChars;
                    // The termination character is trimmed only while it is enabled, so a disabled
                    // one that appears in data is kept.
                    if (m_iMessage.TerminationCharacterEnabled == true)
                    {
                        // The session is queried again on each read, so a change to the
                        // termination character applies to the next Read.
                        char termChar = System.Convert.ToChar(m_iMessage.TerminationCharacter);
                        // For example, "1.5\r\n" becomes "1.5".
                        char[] whitespace = { '\r', '\n', termChar };
                        whitespaceChars = whitespace;
                    }
                    else
                    {
                        // Trims only CR and LF; NewLine is not used here, so a custom NewLine of
                        // other characters stays in the result.
                        char[] whitespace = { '\r', '\n' };
                        whitespaceChars = whitespace;
                    }

                    // read a line terminated by "\n" and trim end of line whitespaces
                    value = value.TrimEnd(whitespaceChars);
                }
                // Returns the trimmed string; a response made only of line-end characters comes
                // back empty.
                return value;
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads a numeric in IEEE 488.2 ASCII format and returns it as a numeric-type.
        /// </summary>
        /// <returns>The numeric value read.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading numbers is conceptually similar to scanning input with the C standard library's
        /// scanf function. The read is stopped when a terminating whitespace character is
        /// encountered.
        /// </note>
        /// </remarks>
        public object ReadNumber()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // m_autoFlush is passed as the flush flag, so with AutoFlush on the rest of the
                // response is dropped after the number.
                object value = m_iFormattedIO.ReadNumber(IEEEASCIIType.ASCIIType_Any, m_autoFlush);
                // The boxed runtime type is whatever the formatter picked for Any.
                return value;
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads a numeric in IEEE 488.2 ASCII format and returns it as a byte.
        /// </summary>
        /// <returns>The numeric value read.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading numbers is conceptually similar to scanning input with the C standard library's
        /// scanf function. The read is stopped when a terminating whitespace character is
        /// encountered.
        /// </note>
        /// </remarks>
        public byte ReadNumberAsByte()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // The unboxing cast below assumes the formatter returns a boxed double even for
                // UI1; any other boxed type throws InvalidCastException.
                object value = m_iFormattedIO.ReadNumber(IEEEASCIIType.ASCIIType_UI1, m_autoFlush);
                // Unboxing needs the exact boxed type, so this cast cannot widen a boxed byte.
                double valueAsDouble = (double)value;
                // The double is truncated toward zero. For example, 3.9 becomes 3. Values outside
                // 0 to 255 are not range-checked in this unchecked cast.
                return (byte)valueAsDouble;

            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads a numeric in IEEE 488.2 ASCII format and returns it as a Int16 (short).
        /// </summary>
        /// <returns>The numeric value read.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading numbers is conceptually similar to scanning input with the C standard library's
        /// scanf function. The read is stopped when a terminating whitespace character is
        /// encountered.
        /// </note>
        /// </remarks>
        public Int16 ReadNumberAsInt16()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // As with the byte read, the formatter is expected to return a boxed double.
                object value = m_iFormattedIO.ReadNumber(IEEEASCIIType.ASCIIType_I2, m_autoFlush);
                // Unboxing needs the exact boxed type.
                double valueAsDouble = (double)value;
                // The double is truncated toward zero. For example, -2.7 becomes -2. Values
                // outside the Int16 range are not checked.
                return (Int16)valueAsDouble;
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads a numeric in IEEE 488.2 ASCII format and returns it as a Int32 (int).
        /// </summary>
        /// <returns>The numeric value read.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading numbers is conceptually similar to scanning input with the C standard library's
        /// scanf function. The read is stopped when a terminating whitespace character is
        /// encountered.
        /// </note>
        /// </remarks>
        public Int32 ReadNumberAsInt32()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // As with the byte read, the formatter is expected to return a boxed double.
                object value = m_iFormattedIO.ReadNumber(IEEEASCIIType.ASCIIType_I4, m_autoFlush);
                // Unboxing needs the exact boxed type.
                double valueAsDouble = (double)value;
                // The double is truncated toward zero; values outside the Int32 range are not
                // checked.
                return (Int32)valueAsDouble;
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads a numeric in IEEE 488.2 ASCII format and returns it as a Single (float).
        /// </summary>
        /// <returns>The numeric value read.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading numbers is conceptually similar to scanning input with the C standard library's
        /// scanf function. The read is stopped when a terminating whitespace character is
        /// encountered.
        /// </note>
        /// </remarks>
        public float ReadNumberAsSingle()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // As with the byte read, the formatter is expected to return a boxed double.
                object value = m_iFormattedIO.ReadNumber(IEEEASCIIType.ASCIIType_R4, m_autoFlush);
                // Unboxing needs the exact boxed type.
                double valueAsDouble = (double)value;
                // Narrowing to float rounds to the nearest single; values beyond its range become
                // infinity.
                return (float)valueAsDouble;
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads a numeric in IEEE 488.2 ASCII format and returns it as a Double (double).
        /// </summary>
        /// <returns>The numeric value read.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading numbers is conceptually similar to scanning input with the C standard library's
        /// scanf function. The read is stopped when a terminating whitespace character is
        /// encountered.
        /// </note>
        /// </remarks>
        public Double ReadNumberAsDouble()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            try
            {
                // The flush flag follows AutoFlush, as in the other number reads.
                object value = m_iFormattedIO.ReadNumber(IEEEASCIIType.ASCIIType_R8, m_autoFlush);
                // Unboxing throws InvalidCastException if the formatter returns anything but a
                // boxed double.
                return (double)value;
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        // at the moment there is no ReadValuesAs... generic method because COM interop
        // cannot translate the return array of objects to the specific type of number array.
        /// <summary>
        /// Reads a list in IEEE 488.2 ASCII format and returns it as an array of
        /// numeric type Object.
        /// </summary>
        /// <returns>The numeric list read as an array of Object type.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading lists is conceptually similar to repeatedly reading numbers with the C standard
        /// library's scanf function. Each numeric of the list is read until the list separator is
        /// encountered. The scan stops when the separator after the last numeric is encountered or
        /// whitespace, such as a line feed, is encountered.
        /// </note>
        /// </remarks>
        public object[] ReadList()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // List reads take no flush flag, so AutoFlush has no effect on them.
            try
            {
                // Split on ListSeparator, which must match what the instrument sends.
                value = m_iFormattedIO.ReadList(IEEEASCIIType.ASCIIType_Any, m_listSeparator);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // A result that is not an array becomes an empty list instead of null.
            Array valueAsArray = value as Array;
            // Never null when returned.
            object[] returnValue;

            // Only an array result is cast; any other result falls to the empty branch.
            if (valueAsArray != null)
            {
                // A direct cast, not a copy, so the caller gets the array that came back from
                // interop. A non-object[] array throws InvalidCastException here.
                returnValue = (object[])valueAsArray;
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new object[0];
            }

            // Either the interop array or a new empty array; never null.
            return returnValue;
        }

        // ListAs<Specified-type> instead of ReadValues<specified-type>
        /// <summary>
        /// Reads a list in IEEE 488.2 ASCII format and returns it as an array of
        /// System.Byte numeric type.
        /// </summary>
        /// <returns>The numeric list read as an array of System.Byte type.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading lists is conceptually similar to repeatedly reading numbers with the C standard
        /// library's scanf function. Each numeric of the list is read until the list separator is
        /// encountered. The scan stops when the separator after the last numeric is encountered or
        /// whitespace, such as a line feed, is encountered.
        /// </note>
        /// </remarks>
        public byte[] ReadListAsByteArray()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // List reads take no flush flag, so AutoFlush has no effect on them.
            try
            {
                // The UI1 code asks for byte elements.
                value = m_iFormattedIO.ReadList(IEEEASCIIType.ASCIIType_UI1, m_listSeparator);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            byte[] returnValue;

            // A result that is not an array is returned as an empty byte array.
            if (valueAsArray != null)
            {
                // The new array has the same length as the interop result.
                returnValue = new byte[valueAsArray.Length];
                // Array.CopyTo throws if the elements cannot be stored as byte.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new byte[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        // ListAs<Specified-type> instead of ReadValues<specified-type>
        /// <summary>
        /// Reads a list in IEEE 488.2 ASCII format and returns it as an array of
        /// Int16 numeric type.
        /// </summary>
        /// <returns>The numeric list read as an array of Int16 type.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading lists is conceptually similar to repeatedly reading numbers with the C standard
        /// library's scanf function. Each numeric of the list is read until the list separator is
        /// encountered. The scan stops when the separator after the last numeric is encountered or
        /// whitespace, such as a line feed, is encountered.
        /// </note>
        /// </remarks>
        public Int16[] ReadListAsInt16Array()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // List reads take no flush flag, so AutoFlush has no effect on them.
            try
            {
                // The I2 code asks for 16-bit elements.
                value = m_iFormattedIO.ReadList(IEEEASCIIType.ASCIIType_I2, m_listSeparator);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            Int16[] returnValue;

            // A result that is not an array is returned as an empty array.
            if (valueAsArray != null)
            {
                // The new array has the same length as the interop result.
                returnValue = new Int16[valueAsArray.Length];
                // Array.CopyTo throws if the elements cannot be stored as Int16.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new Int16[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        // ListAs<Specified-type> instead of ReadValues<specified-type>
        /// <summary>
        /// Reads a list in IEEE 488.2 ASCII format and returns it as an array of
        /// Int32 numeric type.
        /// </summary>
        /// <returns>The numeric list read as an array of Int32 type.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading lists is conceptually similar to repeatedly reading numbers with the C standard
        /// library's scanf function. Each numeric of the list is read until the list separator is
        /// encountered. The scan stops when the separator after the last numeric is encountered or
        /// whitespace, such as a line feed, is encountered.
        /// </note>
        /// </remarks>
        public Int32[] ReadListAsInt32Array()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // List reads take no flush flag, so AutoFlush has no effect on them.
            try
            {
                // The I4 code asks for 32-bit elements.
                value = m_iFormattedIO.ReadList(IEEEASCIIType.ASCIIType_I4, m_listSeparator);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            Int32[] returnValue;

            // A result that is not an array is returned as an empty array.
            if (valueAsArray != null)
            {
                // The new array has the same length as the interop result.
                returnValue = new Int32[valueAsArray.Length];
                // Array.CopyTo throws if the elements cannot be stored as Int32.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new Int32[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        // ListAs<Specified-type> instead of ReadValues<specified-type>
        /// <summary>
        /// Reads a list in IEEE 488.2 ASCII format and returns it as an array of
        /// Single (float) numeric type.
        /// </summary>
        /// <returns>The numeric list read as an array of Single type.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading lists is conceptually similar to repeatedly reading numbers with the C standard
        /// library's scanf function. Each numeric of the list is read until the list separator is
        /// encountered. The scan stops when the separator after the last numeric is encountered or
        /// whitespace, such as a line feed, is encountered.
        /// </note>
        /// </remarks>
        public float[] ReadListAsSingleArray()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // List reads take no flush flag, so AutoFlush has no effect on them.
            try
            {
                // The R4 code asks for single-precision elements.
                value = m_iFormattedIO.ReadList(IEEEASCIIType.ASCIIType_R4, m_listSeparator);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            float[] returnValue;

            // A result that is not an array is returned as an empty array.
            if (valueAsArray != null)
            {
                // The new array has the same length as the interop result.
                returnValue = new float[valueAsArray.Length];
                // Array.CopyTo throws if the elements cannot be stored as float.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new float[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        // ListAs<Specified-type> instead of ReadValues<specified-type>
        /// <summary>
        /// Reads a list in IEEE 488.2 ASCII format and returns it as an array of
        /// Double numeric type.
        /// </summary>
        /// <returns>The numeric list read as an array of Double type.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading lists is conceptually similar to repeatedly reading numbers with the C standard
        /// library's scanf function. Each numeric of the list is read until the list separator is
        /// encountered. The scan stops when the separator after the last numeric is encountered or
        /// whitespace, such as a line feed, is encountered.
        /// </note>
        /// </remarks>
        public double[] ReadListAsDoubleArray()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // List reads take no flush flag, so AutoFlush has no effect on them.
            try
            {
                // The R8 code asks for double elements.
                value = m_iFormattedIO.ReadList(IEEEASCIIType.ASCIIType_R8, m_listSeparator);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            double[] returnValue;

            // A result that is not an array is returned as an empty array.
            if (valueAsArray != null)
            {
                // The new array has the same length as the interop result.
                returnValue = new double[valueAsArray.Length];
                // Array.CopyTo throws if the elements cannot be stored as double.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new double[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        // ListAs<Specified-type> instead of ReadValues<specified-type>
        /// <summary>
        /// Reads a list in IEEE 488.2 ASCII format and returns it as an array of
        /// string type.
        /// </summary>
        /// <returns>The string list read as an array of string characters.</returns>
        /// <remarks>
        /// <note type="implementnotes">
        /// Reading lists is conceptually similar to repeatedly reading numbers with the C standard
        /// library's scanf function. Each numeric of the list is read until the list separator is
        /// encountered. The scan stops when the separator after the last numeric is encountered or
        /// whitespace, such as a line feed, is encountered.
        /// </note>
        /// </remarks>
        public string[] ReadListAsStringArray()
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // List reads take no flush flag, so AutoFlush has no effect on them.
            try
            {
                // BSTR asks for text elements split on ListSeparator.
                value = m_iFormattedIO.ReadList(IEEEASCIIType.ASCIIType_BSTR, m_listSeparator);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            string[] returnValue;

            // A result that is not an array is returned as an empty array.
            if (valueAsArray != null)
            {
                // The new array has the same length as the interop result.
                returnValue = new string[valueAsArray.Length];
                // Array.CopyTo throws if the elements cannot be stored as string.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new string[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as an ASCII string.
        /// </summary>
        /// <returns>The string array read.</returns>
        public string ReadIeeeBlockAsString()
        {
            // The default does not skip to '#', so the block header must come first in the
            // response.
            return ReadIeeeBlockAsString(s_defaultSeekToBlock);
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as an ASCII string.
        /// </summary>
        /// <param name="seekToBlock">
        /// If this flag is true, skip(ignore) characters until '#' block header is found, and if
        /// this flag is false, then no characters are skipped (ignored).
        /// </param>
        /// <returns>The string array read.</returns>
        public string ReadIeeeBlockAsString(bool seekToBlock)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // The flush flag follows AutoFlush, as in the number reads.
            try
            {
                // Read as UI1 bytes so that each byte maps to one ASCII char.
                value = m_iFormattedIO.ReadIEEEBlock(IEEEBinaryType.BinaryType_UI1, seekToBlock, m_autoFlush);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // A result that is not an array becomes an empty string.
            Array valueAsArray = value as Array;
            // Never null when returned.
            string returnValue;

            // Only an array result is decoded; anything else falls to the empty string.
            if (valueAsArray != null)
            {
                // ASCII decoding maps bytes above 127 to '?'; the cast to byte[] throws if the
                // array holds another element type.
                returnValue = Encoding.ASCII.GetString((byte[])valueAsArray);
            }
            else
            {
                // An empty block or a non-array result both give an empty string.
                returnValue = string.Empty;
            }

            // Never null.
            return returnValue;
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as a byte array.
        /// </summary>
        /// <returns>The byte array read.</returns>
        public byte[] ReadIeeeBlockAsByteArray()
        {
            // The default does not skip to '#', so the block header must come first in the
            // response.
            return ReadIeeeBlockAsByteArray(s_defaultSeekToBlock);
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as a byte array.
        /// </summary>
        /// <param name="seekToBlock">
        /// If this flag is true, skip(ignore) characters until '#' block header is found, and if
        /// this flag is false, then no characters are skipped (ignored).
        /// </param>
        /// <returns>The byte array read.</returns>
        public byte[] ReadIeeeBlockAsByteArray(bool seekToBlock)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // The flush flag follows AutoFlush.
            try
            {
                // Read as UI1, so byte order does not apply.
                value = m_iFormattedIO.ReadIEEEBlock(IEEEBinaryType.BinaryType_UI1, seekToBlock, m_autoFlush);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            byte[] returnValue;

            // A result that is not an array is returned as an empty array.
            if (valueAsArray != null)
            {
                // The new array has the same length as the block.
                returnValue = new byte[valueAsArray.Length];
                // The copy means the caller owns the returned array.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new byte[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as an Int16 (short) array.
        /// </summary>
        /// <returns>The Int16 array read.</returns>
        public Int16[] ReadIeeeBlockAsInt16Array()
        {
            // The default does not skip to '#', so the block header must come first in the
            // response.
            return ReadIeeeBlockAsInt16Array(s_defaultSeekToBlock);
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as an Int16 (short) array.
        /// </summary>
        /// <param name="seekToBlock">
        /// If this flag is true, skip(ignore) characters until '#' block header is found, and if
        /// this flag is false, then no characters are skipped (ignored).
        /// </param>
        /// <returns>The Int16 array read.</returns>
        public Int16[] ReadIeeeBlockAsInt16Array(bool seekToBlock)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // The flush flag follows AutoFlush.
            try
            {
                // Items are 2 bytes and are swapped according to InstrumentByteOrder.
                value = m_iFormattedIO.ReadIEEEBlock(IEEEBinaryType.BinaryType_I2, seekToBlock, m_autoFlush);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            Int16[] returnValue;

            // A result that is not an array is returned as an empty array.
            if (valueAsArray != null)
            {
                // The length counts items, not bytes. For example, a 6-byte block holds 3 items.
                returnValue = new Int16[valueAsArray.Length];
                // Array.CopyTo throws if the elements cannot be stored as Int16.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new Int16[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as an Int32 (int) array.
        /// </summary>
        /// <returns>The Int32 array read.</returns>
        public Int32[] ReadIeeeBlockAsInt32Array()
        {
            // The default does not skip to '#', so the block header must come first in the
            // response.
            return ReadIeeeBlockAsInt32Array(s_defaultSeekToBlock);
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as an Int32 (int) array.
        /// </summary>
        /// <param name="seekToBlock">
        /// If this flag is true, skip(ignore) characters until '#' block header is found, and if
        /// this flag is false, then no characters are skipped (ignored).
        /// </param>
        /// <returns>The Int32 array read.</returns>
        public Int32[] ReadIeeeBlockAsInt32Array(bool seekToBlock)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // The flush flag follows AutoFlush.
            try
            {
                // Items are 4 bytes and are swapped according to InstrumentByteOrder.
                value = m_iFormattedIO.ReadIEEEBlock(IEEEBinaryType.BinaryType_I4, seekToBlock, m_autoFlush);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            Int32[] returnValue;

            // A result that is not an array is returned as an empty array.
            if (valueAsArray != null)
            {
                // The length counts items. For example, an 8-byte block holds 2 items.
                returnValue = new Int32[valueAsArray.Length];
                // Array.CopyTo throws if the elements cannot be stored as Int32.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new Int32[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as an Single (float) array.
        /// </summary>
        /// <returns>The Single array read.</returns>
        public float[] ReadIeeeBlockAsSingleArray()
        {
            // The default does not skip to '#', so the block header must come first in the
            // response.
            return ReadIeeeBlockAsSingleArray(s_defaultSeekToBlock);
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as an Single (float) array.
        /// </summary>
        /// <param name="seekToBlock">
        /// If this flag is true, skip(ignore) characters until '#' block header is found, and if
        /// this flag is false, then no characters are skipped (ignored).
        /// </param>
        /// <returns>The Single array read.</returns>
        public float[] ReadIeeeBlockAsSingleArray(bool seekToBlock)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // The flush flag follows AutoFlush.
            try
            {
                // Items are 4-byte floats and are swapped according to InstrumentByteOrder.
                value = m_iFormattedIO.ReadIEEEBlock(IEEEBinaryType.BinaryType_R4, seekToBlock, m_autoFlush);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            float[] returnValue;

            // A result that is not an array is returned as an empty array.
            if (valueAsArray != null)
            {
                // The new array has the same length as the interop result.
                returnValue = new float[valueAsArray.Length];
                // Array.CopyTo throws if the elements cannot be stored as float.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new float[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as an Double (double) array.
        /// </summary>
        /// <returns>The Double array read.</returns>
        public double[] ReadIeeeBlockAsDoubleArray()
        {
            // The default does not skip to '#', so the block header must come first in the
            // response.
            return ReadIeeeBlockAsDoubleArray(s_defaultSeekToBlock);
        }

        /// <summary>
        /// Reads a "#" block prefixed numeric list in IEEE 488.2 definite length arbitrary
        /// block data format and returns it as an Double (double) array.
        /// </summary>
        /// <param name="seekToBlock">
        /// If this flag is true, skip(ignore) characters until '#' block header is found, and if
        /// this flag is false, then no characters are skipped (ignored).
        /// </param>
        /// <returns>The Double array read.</returns>
        public double[] ReadIeeeBlockAsDoubleArray(bool seekToBlock)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            object value;
            // The flush flag follows AutoFlush.
            try
            {
                // Items are 8-byte doubles and are swapped according to InstrumentByteOrder.
                value = m_iFormattedIO.ReadIEEEBlock(IEEEBinaryType.BinaryType_R8, seekToBlock, m_autoFlush);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }

            // Copied into a new typed array, because the interop result is typed only as object.
            Array valueAsArray = value as Array;
            // Never null when returned.
            double[] returnValue;

            // A result that is not an array is returned as an empty array.
            if (valueAsArray != null)
            {
                // The new array has the same length as the interop result.
                returnValue = new double[valueAsArray.Length];
                // Array.CopyTo throws if the elements cannot be stored as double.
                valueAsArray.CopyTo(returnValue, 0);
            }
            else
            {
                // An empty array, so callers can iterate without a null check.
                returnValue = new double[0];
            }

            // Either a typed copy or an empty array; never null.
            return returnValue;
        }

        // Unbuffered I/O

        // Unbuffered I/O methods bypass the formatted I/O buffers and never call the FlushWrite
        // method.

        /// <summary>
        /// Reads a string from the instrument session up to the specified read count or until the
        /// termination character occurs or timeout occurs... whichever comes first. This method
        /// performs immediate unbuffered read operations. It retrieves data from the device, without
        /// using the formatted I/O read buffers.
        /// </summary>
        /// <param name="count">The maximum number of bytes to read.</param>
        /// <returns>The byte array read.</returns>
        public byte[] UnbufferedRead(int count)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            if (count < 0)
            {
                // Zero gets past this check; only negative counts are refused here.
                // The message is looked up only on failure.
                throw new ArgumentOutOfRangeException("count", count, SR.GetString(SR.Arg_MustBeGreaterThanZero));
            }

            // Reads straight from the session, so data already in the formatted read buffer is
            // neither returned nor cleared.
            try
            {
                // The returned array may be shorter than count if a termination or END ends the
                // read first.
                return m_iMessage.Read(count);
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes data to a device synchronously. This method performs immediate unbuffered write
        /// operations. It sends data to the device, without using the formatted I/O write buffers.
        /// </summary>
        /// <param name="bytes">The byte array to write.</param>
        /// <returns>The number of bytes actually transferred.</returns>
        public int UnbufferedWrite(byte[] bytes)
        {
            //////////////////////////////////////////////////////////////////////////
            // VerifyNotDisposed() called by UnbufferedWrite(...)
            //////////////////////////////////////////////////////////////////////////
            if (bytes == null)
            {
                // Checked here because bytes.Length is needed before the full overload runs its
                // own checks.
                throw new ArgumentNullException("bytes");
            }

            // Writes the whole array with END.
            return UnbufferedWrite(bytes, 0, bytes.Length, s_defaultFlushToEND);
        }

        /// <summary>
        /// Writes data to a device synchronously. This method performs immediate unbuffered write
        /// operations. It sends data to the device, without using the formatted I/O write buffers.
        /// </summary>
        /// <param name="bytes">The byte array to write.</param>
        /// <param name="sendEnd">
        /// If true, send END indicator with last byte of write buffer, otherwise, if false
        /// do not send END indicator.
        /// </param>
        /// <returns>The number of bytes actually transferred.</returns>
        public int UnbufferedWrite(byte[] bytes, bool sendEnd)
        {
            //////////////////////////////////////////////////////////////////////////
            // VerifyNotDisposed() called by UnbufferedWrite(...)
            //////////////////////////////////////////////////////////////////////////
            if (bytes == null)
            {
                // Checked here because bytes.Length is needed before the full overload runs its
                // own checks.
                throw new ArgumentNullException("bytes");
            }

            // Writes the whole array; the caller chooses whether END is sent.
            return UnbufferedWrite(bytes, 0, bytes.Length, sendEnd);
        }

        /// <summary>
        /// Writes data to a device synchronously. This method performs immediate unbuffered write
        /// operations. It sends data to the device, without using the formatted I/O write buffers.
        /// </summary>
        /// <param name="bytes">The byte array to write.</param>
        /// <param name="index">The offset of the byte array at which to begin writing.</param>
        /// <param name="count">The maximum number of bytes to write.</param>
        /// <returns>The number of bytes actually transferred.</returns>
        public int UnbufferedWrite(byte[] bytes, int index, int count)
        {
            //////////////////////////////////////////////////////////////////////////
            // VerifyNotDisposed() called by UnbufferedWrite(...)
            //////////////////////////////////////////////////////////////////////////

            return UnbufferedWrite(bytes, index, count, s_defaultFlushToEND);
        }

        /// <summary>
        /// Writes data to a device synchronously. This method performs immediate unbuffered write
        /// operations. It sends data to the device, without using the formatted I/O write buffers.
        /// </summary>
        /// <param name="bytes">The byte array to write.</param>
        /// <param name="index">The offset of the byte array at which to begin writing.</param>
        /// <param name="count">The maximum number of bytes to write.</param>
        /// <param name="sendEnd">
        /// If true, send END indicator with last byte of write buffer, otherwise, if false
        /// do not send END indicator.
        /// </param>
        /// <returns>The number of bytes actually transferred.</returns>
        public int UnbufferedWrite(byte[] bytes, int index, int count, bool sendEnd)
        {
            //////////////////////////////////////////////////////////////////////////
            VerifyNotDisposed();
            //////////////////////////////////////////////////////////////////////////

            if (bytes == null)
            {
                // Also reached from the three-argument overload, which does not check for null
                // itself.
                throw new ArgumentNullException("bytes");
            }

            // Zero is allowed; only negative offsets are refused.
            if (index < 0)
            {
                // The message is looked up only on failure.
                // Reports the bad index as the out-of-range argument.
                throw new ArgumentOutOfRangeException("index", index, SR.GetString(SR.Arg_MustBeGreaterThanZero));
            }

            // Zero is allowed; only negative counts are refused.
            if (count < 0)
            {
                // The message is looked up only on failure.
                // Reports the bad count as the out-of-range argument.
                throw new ArgumentOutOfRangeException("count", count, SR.GetString(SR.Arg_MustBeGreaterThanZero));
            }

            // The subtraction avoids int overflow from index + count. Because index must be below
            // the length, an empty array is always refused here, even with count zero.
            if (index >= bytes.Length || count > bytes.Length - index)
            {
                // The index and count do not fit the array together.
                throw new ArgumentException(SR.GetString(SR.Arg_InvalidIndexCountCombo));
            }

            // Holds the bytes actually handed to the session.
            byte[] writeBytes;
            // When index is 0 the array is used as is, and only count is passed as the length.
            if (index != 0)
            {
                // Copies just the requested slice so that the session sees it from offset 0.
                writeBytes = new byte[count];
                // For example, index 2 and count 3 on a 10-byte array copy bytes 2 to 4.
                Array.Copy(bytes, index, writeBytes, 0, count);
            }
            else
            {
                // No copy is made when index is 0; count still limits how much is written.
                writeBytes = bytes;
            }

            // The outer handler catches a COM error from reading SendEndEnabled, which happens
            // before the inner try.
            try
            {
                // The caller's SendEnd setting is saved so this write does not change it for later
                // writes.
                bool prevSendEnd = m_iMessage.SendEndEnabled;
                // The inner try exists so the finally block can put SendEnd back even when the
                // write fails.
                try
                {
                    // Applies only to this write; the finally block restores the saved value.
                    m_iMessage.SendEndEnabled = sendEnd;
                    // Passed by ref because the interop signature requires it; the return is the
                    // number of bytes sent, which may be fewer than count.
                    return m_iMessage.Write(ref writeBytes, count);
                }
                catch (COMException ex)
                {
                    // specified instrument does not exist or other VISA exception either
                    // cleanup then throw exception

                    Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
                finally
                {
                    // Runs after a success or a failure; if this restore itself fails, the outer
                    // handler converts that error.
                    m_iMessage.SendEndEnabled = prevSendEnd;
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
        }

        // Event callbacks

        /// <summary>
        /// Occurs when the device requests service (SRQ) with the RQS bit of the status byte set.
        /// </summary>
        public event ServiceRequestEventHandler ServiceRequest
        {
            // The delegate is added before the handler is installed, so an SRQ that arrives right
            // after installing already has a listener.
            add
            {
                //////////////////////////////////////////////////////////////////////////
                VerifyNotDisposed();
                //////////////////////////////////////////////////////////////////////////

                // to avoid race condition synchronize with removing delegate and the internal
                // ServiceRequest callback
                lock (m_serviceRequestDelSyncObj)
                {
                    // add specified delegate
                    m_serviceRequestDelegate += value;

                    // as needed, install internal interface event handler for ServiceRequest event
                    if (m_serviceRequestCallback == null)
                    {
                        // The callback is created only once; later subscribers reuse the installed
                        // handler.
                        m_serviceRequestCallback = new InternalServiceRequestCallback(this);

                        // If installing fails, the delegate and m_serviceRequestCallback are
                        // cleared again, so a later subscriber installs afresh.
                        try
                        {
                            // The cast works because the session opened from the resource manager also
                            // implements the event manager interface.
                            IEventManager evtMgr = (IEventManager)m_iMessage;
                            // Passed as the interface; the session calls back into HandleEvent.
                            IEventHandler intfHndlr = m_serviceRequestCallback;
                            // The same handle is needed later to uninstall this handler.
                            int userHndl = m_serviceRequestCallback.UserHandle;

                            // The handler must be installed before the event is enabled, or SRQ events
                            // could arrive with no handler.
                            evtMgr.InstallHandler(
                                EventType.EVENT_SERVICE_REQ,
                                intfHndlr,
                                userHndl,
                                0);
                            // The handler mechanism delivers SRQs on the session's callback thread
                            // rather than queuing them.
                            evtMgr.EnableEvent(
                                EventType.EVENT_SERVICE_REQ,
                                EventMechanism.EVENT_HNDLR,
                                userHndl);
                            // The handle is logged so install and uninstall can be matched in traces.
                            if (s_traceSwitch.TraceInfo)
                            {
                                // Written only when info tracing is on.
                                LogTraceInfo(string.Format("installed SRQ handler {0}", userHndl));
                            }
                        }
                        catch (COMException ex)
                        {
                            // specified instrument does not exist or other VISA exception either
                            // cleanup then throw exception
                            m_serviceRequestDelegate -= value;
                            m_serviceRequestCallback = null;

                            Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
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
            }

            // Unlike add, remove on a disposed object returns quietly, so unsubscribing after
            // Close never throws.
            remove
            {
                // check for destroyed object
                if (m_disposed)
                {
                    // After Dispose there is no handler left to remove.
                    return;
                }

                // cannot call this from the Service Request thread
                Thread currentThread = Thread.CurrentThread;
                // A listener cannot unsubscribe from inside its own SRQ callback, because the
                // callback already holds the locks this path needs.
                if (currentThread == m_serviceRequestThread)
                {
                    // Thrown instead of entering the locked uninstall path from the SRQ thread.
                    throw new InvalidOperationException(SR.GetString(SR.Ex_CantCallMethodOnSrqThread));
                }

                // to avoid race condition synchronize with internal ServiceRequest callback
                lock (m_serviceRequestDelSyncObj)
                {
                    // as needed, uninstall internal interface event handler for ServiceRequest
                    // event when last delegate being removed
                    if (m_serviceRequestDelegate != null)
                    {
                        // Removing a delegate that was never added leaves the list unchanged.
                        m_serviceRequestDelegate -= value;

                        // The handler is uninstalled only when the last listener goes, so other
                        // listeners keep getting events.
                        if (m_serviceRequestDelegate == null)
                        {
                            // Called under the delegate lock so that OnServiceRequest cannot be
                            // running at the same moment.
                            UninstallServiceRequestHandler();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disables, discards queued events, then uninstalls, so no SRQ is delivered to a handler
        /// that is going away.
        /// </summary>
        private void UninstallServiceRequestHandler()
        {
            // reset handler reference
            try
            {
                //////////////////////////////////////////////////////////////////////////
                // cannot call VerifyNotDisposed() because it could invoke exception within the
                // context of remove event.
                if (m_serviceRequestCallback != null && m_iMessage != null)
                {
                    // The same cast as when installing; the session was opened with this
                    // interface.
                    IEventManager evtMgr = (IEventManager)m_iMessage;
                    // Disabled first so no new SRQ arrives during the steps below.
                    evtMgr.DisableEvent(
                        EventType.EVENT_SERVICE_REQ,
                        EventMechanism.EVENT_HNDLR,
                        0);
                    // Discards any SRQ events already queued so none are delivered later.
                    evtMgr.DiscardEvents(
                        EventType.EVENT_SERVICE_REQ,
                        EventMechanism.EVENT_HNDLR,
                        0);
                    // Uses the same handle that was used when installing.
                    evtMgr.UninstallHandler(
                        EventType.EVENT_SERVICE_REQ,
                        m_serviceRequestCallback.UserHandle,
                        0);

                    // The handle is logged so it can be matched with the install trace.
                    if (s_traceSwitch.TraceInfo)
                    {
                        // Written only when info tracing is on.
                        LogTraceInfo(string.Format("uninstalled SRQ handler {0}", m_serviceRequestCallback.UserHandle));
                    }
                }
            }
            catch (COMException ex)
            {
                // specified instrument does not exist or other VISA exception either
                // cleanup then throw exception

                Exception convertedEx = ConvertCOMExceptionToVisaException(ex);
                // Comparing by reference tells whether the error was turned into a VisaException.
                if (convertedEx != ex)
                {
                    // A converted error is thrown as a new exception; the COMException is kept as
                    // its inner exception.
                    throw convertedEx;
                }
                else
                {
                    // A plain rethrow keeps the original stack when the error is not a VISA one.
                    throw;
                }
            }
            finally
            {
                // Cleared even when uninstalling throws, so the next subscriber installs a fresh
                // handler.
                m_serviceRequestCallback = null;
            }
        }

        /// <summary>
        /// Listeners are called while the delegate lock is held, so removing a listener waits until
        /// they return.
        /// </summary>
        private void OnServiceRequest(ServiceRequestEventArgs e)
        {
            // to avoid race condition synchronize with removing delegate
            lock (m_serviceRequestDelSyncObj)
            {
                // Read under the lock; a remove that cleared the list just before means no
                // listener is called.
                if (m_serviceRequestDelegate != null)
                {
                    // Listeners run on the SRQ thread while both the dispose lock and the delegate
                    // lock are held.
                    m_serviceRequestDelegate(this, e);
                }
            }
        }
        // non-IDisposable members
        private void VerifyNotDisposed()
        {
            // check for destroyed object
            if (m_disposed)
            {
                // The thread is included in the message to help match the failure with traces.
                Thread currentThread = Thread.CurrentThread;
                // Includes the object's and thread's hash codes, as LogTraceInfo does.
                string msg = string.Format(
                    SR.GetString(SR.ObjectDisposedException_MessageFormat),
                    GetType(),
                    GetHashCode(),
                    currentThread.GetHashCode(),
                    currentThread.Name);
                // Every public member that calls this throws ObjectDisposedException after
                // Dispose.
                throw new ObjectDisposedException(msg);
            }
        }

        /// <summary>
        /// Verifies array is one- or two-dimensional and is of the correct type.
        /// </summary>
        /// <param name="array">The array to verify.</param>
        /// <param name="numDims">The number of dimensions the array should have (1 or 2)
        /// </param>
        /// <param name="arrayType"> The type of the array.</param>
        [ConditionalAttribute("DEBUG")]
        private void VerifyArrayTypeAndShape(Array array, int numDims, Type arrayType)
        {
            // Does no checking; as a DEBUG-only conditional method, calls to it are removed from
            // release builds.
            int length = array.Length;  // for debugging
        }

        /// <summary>
        /// Output internal trace data using unique identifying information.
        /// </summary>
        /// <param name="msg">Message to write out.</param>
        private void LogTraceInfo(string msg)
        {
            // The hash codes tell apart instances and threads in a shared trace.
            Thread currentThread = Thread.CurrentThread;
            // Writes through Trace, so output goes to whatever listeners are configured.
            Trace.WriteLine(string.Format(
                "DirectIO hashcode:{0} {1} on thread hashcode:{2} thread name:\"{3}\"",
                GetHashCode(), msg, currentThread.GetHashCode(), currentThread.Name));
        }

        /// <summary>
        /// Converts a COM HRESULT to a VISA status code.
        /// </summary>
        private int ConvertHResultToVisaStatusCode(int hresult)
        {
            // Masks out the severity bit and keeps the 13-bit facility field. For example,
            // 0x80040010 gives facility 4.
            int facility = (hresult & 0x1FFF0000) >> 16;
            // Keeps only the low 12 bits of the code. For example, 0x80040010 gives 0x010.
            uint code = (uint)(hresult & 0x0FFF);

            // the only known incorrect error codes returned have facility 4
            if (facility == 4 && code < 0xFF)
            {
                // Rebuilt as a VISA error code. For example, code 0x10 becomes 0xBFFF0010.
                return (int)code | unchecked((int)0xBFFF0000);
            }
            else
            {
                // Any other HRESULT, a VISA error code among them, passes through unchanged.
                return hresult;
            }
        }

        /// <summary>
        /// Converts an exception of type COMException to the more specific type VisaException
        /// if possible.
        /// </summary>
        private Exception ConvertCOMExceptionToVisaException(COMException ex)
        {
            // first convert error code mask
            int errorCode = ConvertHResultToVisaStatusCode(ex.ErrorCode);

            // if this is a VISA error, remapped or already a VISA error code, then create a
            // VisaException
            if (errorCode != ex.ErrorCode || (errorCode & unchecked((int)0xFFFF0000)) == unchecked((int)0xBFFF0000))
            {
                // The original COMException is kept as the inner exception.
                return new VisaException((VisaStatus)errorCode, ex.Message, ex);
            }
            else
            {
                // Any other code is not treated as a VISA error.
                return ex;
            }
        }


        // fields

        /// <summary>
        /// Internal VISA interop interface to the device.
        /// </summary>
        private IMessage m_iMessage;

        /// <summary>
        /// Internal VISA interop interface to the device formatted I/O routines.
        /// </summary>
        private IFormattedIO488 m_iFormattedIO;

        // member delegates
        /// <summary>
        /// Internal delegate to device's ServiceRequest event.
        /// </summary>
        private ServiceRequestEventHandler m_serviceRequestDelegate;

        /// <summary>
        /// Simple wrapper for event callback handlers.
        /// </summary>
        private class InternalServiceRequestCallback : IEventHandler
        {
            /// <summary>
            /// Internal DirectIO parent object.
            /// </summary>
            private DirectIO m_parent;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="parent">Specifies the DirectIO object that is used as the sender in 
            /// the event handler notifications.</param>
            internal InternalServiceRequestCallback(DirectIO parent)
            {
                // The callback holds the parent strongly, so the DirectIO stays reachable while
                // the handler is installed.
                m_parent = parent;
            }

            /// <summary>
            /// Implementation for IEventHandler interface HandleEvent method which is the
            /// delegated event handler function.
            /// </summary>
            /// <param name="vi">Specifies the managed resource manager object for the resource that generated the event.</param>
            /// <param name="ev">Specifies the managed resource event object.</param>
            /// <param name="userHandle">
            /// A handler userHandle that is created by InstallHandler to represent the specified
            /// handler.
            /// </param>
            void IEventHandler.HandleEvent(IEventManager vi, IEvent ev, int userHandle)
            {
                // cannot call VerifyNotDisposed() because it could invoke exception within the
                // context of this event callback
                if (m_parent.m_disposed)
                {
                    // The first check avoids waiting on the lock when disposal has already
                    // finished.
                    return;
                }

                // for disposal synchronization of any of the members below, e.g. m_iMessage
                lock (m_parent.m_disposeSyncObj)
                {
                    // check disposal flag again (double checked locking pattern)
                    if (m_parent.m_disposed)
                    {
                        // Dispose may have finished while this thread waited for the lock.
                        return;
                    }

                    // Other event types are ignored.
                    if (ev.type == EventType.EVENT_SERVICE_REQ)
                    {
                        // The try and finally make sure the SRQ thread marker is always cleared.
                        try
                        {
                            // remember thread for use in checking that event handler
                            // thread is not also the Service Request thread
                            m_parent.m_serviceRequestThread = Thread.CurrentThread;

                            // read the status byte
                            short statusByte = 0;
                            try
                            {
                                // ReadStatusByte runs its own disposal check, but disposal cannot
                                // happen meanwhile because the dispose lock is held.
                                statusByte = m_parent.ReadStatusByte();
                            }
                            catch (VisaException)
                            {
                                // instrument has most likely been closed or otherwise
                                // destroyed so there is nothing we can do but return
                                // ignore the exception but log tracing information
                                if (s_traceSwitch.TraceError)
                                {
                                    // Logged under TraceError, but through the same info writer.
                                    string msg = string.Format("ReadStatusByte failed during SRQ processing on handler {0}", UserHandle);
                                    // Tracing runs only inside this branch; the exception is
                                    // swallowed either way.
                                    m_parent.LogTraceInfo(msg);
                                }
                                // With no status byte there is nothing to report, so the event is
                                // dropped.
                                return;
                            }

                            // log tracing information
                            if (s_traceSwitch.TraceInfo)
                            {
                                // Printed as four hex digits, since the status byte is held in a
                                // short.
                                string msg = string.Format("received SRQ on handler {0} with status byte 0x{1:x4}", UserHandle, statusByte);
                                // Written only when info tracing is on.
                                m_parent.LogTraceInfo(msg);
                            }

                            // check that RQS flag (bit 6) of status byte is set
                            if ((statusByte & 0x40) == 0x40)
                            {
                                // call service request callback
                                if (s_traceSwitch.TraceInfo)
                                {
                                    // Logged just before listeners are called.
                                    string msg = string.Format("calling ServiceRequest listeners on handler {0}", UserHandle);
                                    // Written only when info tracing is on.
                                    m_parent.LogTraceInfo(msg);
                                }
                                // Listeners run inside the dispose lock, so Dispose on another
                                // thread waits until they return.
                                m_parent.OnServiceRequest(new ServiceRequestEventArgs(statusByte));
                            }
                        }
                        finally
                        {
                            // Cleared so the thread check in Dispose and remove applies only while
                            // an SRQ is being handled.
                            m_parent.m_serviceRequestThread = null;
                        }
                    }
                }
            }

            /// <summary>
            /// Internal property for generating user-handle or use in event callback registration.
            /// </summary>
            internal int UserHandle
            {
                // Hash codes are not guaranteed unique; the handle only needs to match between
                // install and uninstall.
                get
                {
                    // just use the hashcode of the instance to guarantee unique user handle
                    return GetHashCode();
                }
            }
        }

        // member objects
        /// <summary>
        /// Internal delegate object instance for thread synchronization of Service Request
        /// event callback.
        /// </summary>
        private object m_serviceRequestDelSyncObj = new object();

        /// <summary>
        /// Internal reference to service request callback delegate.
        /// </summary>
        private InternalServiceRequestCallback m_serviceRequestCallback;

        // fields
        /// <summary>
        /// Internal device's VISA resource name as reported by the opened session.
        /// </summary>
        private string m_address;

        /// <summary>
        /// Internal property to indicate disposal status.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Internal property for thread synchronization of object's disposal.
        /// </summary>
        private object m_disposeSyncObj = new object();

        /// <summary>
        /// Internal property for enabling automatic flushes of data upon format I/O write
        /// operations.
        /// </summary>
        private bool m_autoFlush = true;

        /// <summary>
        /// Internal property for specifying and retreiving NewLine string to
        /// be used in formatted I/O write and read operations.
        /// </summary>
        private string m_newLine;

        /// <summary>
        /// Internal property for specifying and retreiving ListSeparator string to
        /// be used in formatted I/O list write and read operations.
        /// </summary>
        private string m_listSeparator;

        /// <summary>
        /// Internal thread reference to the thread processing a Service Request.
        /// </summary>
        private Thread m_serviceRequestThread = null;
    }

}
