// Stand-in for the VISA COM interop layer: the interfaces of its sessions, events, formatted I/O and
// resource manager, with the members that src/ calls, in the forms that src/ calls them.

namespace Ivi.Visa.Interop
{
    public interface IResourceManager
    {
        /// <summary>
        /// Returns object in this stub; in VISA COM, Open returns an IVisaSession, and the
        /// interface has more members, such as FindRsrc.
        /// </summary>
        object Open(string resourceName, AccessMode mode, int openTimeout, string optionString);
    }

    /// <summary>
    /// VISA COM's IMessage inherits ResourceName, Timeout, the lock members and others from
    /// IVisaSession and has further members, such as ReadString and WriteString, that are not
    /// declared here.
    /// </summary>
    public interface IMessage
    {
        string ResourceName { get; }
        short HardwareInterfaceType { get; }
        AccessMode LockState { get; }
        int Timeout { get; set; }
        int LastStatus { get; }
        byte TerminationCharacter { get; set; }
        bool TerminationCharacterEnabled { get; set; }
        bool SendEndEnabled { get; set; }

        void LockRsrc(AccessMode type, int lockTimeout, string requestedKey);
        void UnlockRsrc();
        void AssertTrigger(TriggerProtocol protocol);
        void Clear();
        short ReadSTB();
        byte[] Read(int count);
        int Write(ref byte[] buffer, int count);
        void Close();
    }

    public interface IEvent
    {
        EventType type { get; }
    }

    public interface IEventHandler
    {
        void HandleEvent(IEventManager vi, IEvent ev, int userHandle);
    }

    public interface IEventManager
    {
        void InstallHandler(EventType type, IEventHandler handler, int userHandle, int customEventType);
        void UninstallHandler(EventType type, int userHandle, int customEventType);
        void EnableEvent(EventType type, EventMechanism mechanism, int customEventType);
        void DisableEvent(EventType type, EventMechanism mechanism, int customEventType);
        void DiscardEvents(EventType type, EventMechanism mechanism, int customEventType);
    }

    public interface IGpib
    {
        short HardwareInterfaceNumber { get; }
        short PrimaryAddress { get; }
        short SecondaryAddress { get; }
        LineState RENState { get; }
        bool RepeatAddressingEnabled { get; }
        bool UnaddressingEnabled { get; }

        void ControlREN(RENControlConst mode);
    }

    public interface ISerial
    {
        int BytesAvailable { get; }
        int BaudRate { get; set; }
        short DataBits { get; set; }
        LineState ClearToSendState { get; }
        LineState DataCarrierDetectState { get; }
        LineState DataSetReadyState { get; }
        LineState DataTerminalReadyState { get; set; }
        LineState RingIndicatorState { get; }
        LineState RequestToSendState { get; set; }
        SerialEndConst EndIn { get; set; }
        SerialEndConst EndOut { get; set; }
        SerialFlowControl FlowControl { get; set; }
        SerialParity Parity { get; set; }
        SerialStopBits StopBits { get; set; }
        byte ReplacementCharacter { get; set; }
        byte XONCharacter { get; set; }
        byte XOFFCharacter { get; set; }

        void SetBufferSize(BufferMask mask, int size);
        void Flush(BufferMask mask, bool discard);
    }

    public interface ITcpipInstr
    {
        string Address { get; }
        string HostName { get; }
        string DeviceName { get; }
    }

    public interface IFormattedIO488
    {
        IMessage IO { get; set; }
        bool InstrumentBigEndian { get; set; }

        void SetBufferSize(BufferMask mask, int size);
        void FlushWrite(bool sendEND);
        void FlushRead();
        void WriteString(string data, bool flushAndEND);
        void WriteNumber(object data, IEEEASCIIType type, bool flushAndEND);
        void WriteList(ref object data, IEEEASCIIType type, string listSeparator, bool flushAndEND);
        void WriteIEEEBlock(string command, object data, bool flushAndEND);
        string ReadString();
        object ReadNumber(IEEEASCIIType type, bool flushToEND);
        object ReadList(IEEEASCIIType type, string listSeparator);
        object ReadIEEEBlock(IEEEBinaryType type, bool seekToBlock, bool flushToEND);
    }
}

namespace Agilent.Visa.Interop.Usb
{
    using Ivi.Visa.Interop;

    public interface IUsb
    {
        bool Is4882Compliant { get; }
        short ManufacturerID { get; }
        string ManufacturerName { get; }
        short ModelCode { get; }
        string ModelName { get; }
        short HardwareInterfaceNumber { get; }
        short UsbInterfaceNumber { get; }
        string UsbSerialNumber { get; }

        void ControlREN(RENControlConst mode);
    }
}
