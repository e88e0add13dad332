// Stand-in for the VISA COM interop layer: the enumerations that src/ uses. Where src/ casts its own
// enums to or from these, the numbers are the same as in src/.
using System;

namespace Ivi.Visa.Interop
{
    /// <summary>
    /// This stub has only these two; the VISA COM AccessMode also has SHARED_LOCK (2) and
    /// LOAD_CONFIG (4).
    /// </summary>
    public enum AccessMode
    {
        NO_LOCK = 0,
        EXCLUSIVE_LOCK = 1
    }

    /// <summary>
    /// Only the two I/O buffer bits are here; VISA COM's BufferMask also has the read and write
    /// formatted-buffer bits.
    /// </summary>
    [Flags]
    public enum BufferMask
    {
        IO_IN_BUF = 16,
        IO_OUT_BUF = 32
    }

    public enum IEEEASCIIType
    {
        ASCIIType_I2,
        ASCIIType_I4,
        ASCIIType_R4,
        ASCIIType_R8,
        ASCIIType_BSTR,
        ASCIIType_Any,
        ASCIIType_UI1
    }

    public enum IEEEBinaryType
    {
        BinaryType_I2,
        BinaryType_I4,
        BinaryType_R4,
        BinaryType_R8,
        BinaryType_UI1
    }

    public enum EventType
    {
        EVENT_SERVICE_REQ
    }

    public enum EventMechanism
    {
        EVENT_HNDLR
    }

    public enum TriggerProtocol
    {
        TRIG_PROT_DEFAULT
    }

    public enum RENControlConst
    {
        GPIB_REN_DEASSERT = 0,
        GPIB_REN_ASSERT = 1,
        GPIB_REN_DEASSERT_GTL = 2,
        GPIB_REN_ASSERT_ADDRESS = 3,
        GPIB_REN_ASSERT_LLO = 4,
        GPIB_REN_ASSERT_ADDRESS_LLO = 5,
        GPIB_REN_ADDRESS_GTL = 6
    }

    public enum LineState
    {
        ASRL_STATE_ASSERTED = 1,
        ASRL_STATE_UNASSERTED = 0,
        ASRL_STATE_UNKNOWN = -1
    }

    public enum SerialEndConst
    {
        ASRL_END_NONE = 0,
        ASRL_END_LAST_BIT = 1,
        ASRL_END_TERMCHAR = 2,
        ASRL_END_BREAK = 3
    }

    [Flags]
    public enum SerialFlowControl
    {
        ASRL_FLOW_NONE = 0,
        ASRL_FLOW_XON_XOFF = 1,
        ASRL_FLOW_RTS_CTS = 2,
        ASRL_FLOW_DTR_DSR = 4
    }

    public enum SerialParity
    {
        ASRL_PAR_NONE = 0,
        ASRL_PAR_ODD = 1,
        ASRL_PAR_EVEN = 2,
        ASRL_PAR_MARK = 3,
        ASRL_PAR_SPACE = 4
    }

    public enum SerialStopBits
    {
        ASRL_STOP_ONE = 10,
        ASRL_STOP_ONE5 = 15,
        ASRL_STOP_TWO = 20
    }
}
