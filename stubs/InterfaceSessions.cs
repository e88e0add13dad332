// Stand-in for the VISA COM interop layer: the sessions of the GPIB, serial, TCP/IP and USB
// interfaces, each with the interface-specific members that src/ reads, taken from the resource name
// or kept on the loopback instrument.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using Agilent.Visa.Interop.Usb;

namespace Ivi.Visa.Interop
{
    public class GpibSession : Session, IGpib
    {
        private short m_primaryAddress;
        private short m_secondaryAddress = -1;

        // address: the primary address, then the secondary address where there is one
        internal GpibSession(string resourceName, short interfaceNumber, string[] address)
            : base(resourceName, 1, interfaceNumber)
        {
            m_primaryAddress = short.Parse(address[0], CultureInfo.InvariantCulture);
            if (address.Length > 1)
            {
                m_secondaryAddress = short.Parse(address[1], CultureInfo.InvariantCulture);
            }
        }

        public short PrimaryAddress
        {
            get { return m_primaryAddress; }
        }

        public short SecondaryAddress
        {
            get { return m_secondaryAddress; }
        }

        /// <summary>
        /// Derived from the last mode sent to the loopback in this stub; a real GPIB session
        /// reports the REN line as it stands on the bus.
        /// </summary>
        public LineState RENState
        {
            get { return Instrument.RenState; }
        }

        /// <summary>
        /// Both these flags are fixed at VISA's defaults in this stub; in VISA they are settings
        /// that a program can change, and a real session reports their current values.
        /// </summary>
        public bool RepeatAddressingEnabled
        {
            get { return true; }
        }

        public bool UnaddressingEnabled
        {
            get { return false; }
        }

        public void ControlREN(RENControlConst mode)
        {
            Instrument.ControlRen(mode);
        }
    }

    public class SerialSession : Session, ISerial
    {
        private int m_baudRate = 9600;
        private short m_dataBits = 8;
        private SerialEndConst m_endIn = SerialEndConst.ASRL_END_TERMCHAR;
        private SerialEndConst m_endOut = SerialEndConst.ASRL_END_NONE;
        private SerialFlowControl m_flowControl = SerialFlowControl.ASRL_FLOW_NONE;
        private SerialParity m_parity = SerialParity.ASRL_PAR_NONE;
        private SerialStopBits m_stopBits = SerialStopBits.ASRL_STOP_ONE;
        private byte m_replacementCharacter = 0;
        private byte m_xonCharacter = 0x11;
        private byte m_xoffCharacter = 0x13;

        internal SerialSession(string resourceName, short interfaceNumber)
            : base(resourceName, 4, interfaceNumber)
        {
        }

        public int BytesAvailable
        {
            get { return Instrument.BytesAvailable; }
        }

        public int BaudRate
        {
            get { return m_baudRate; }
            set
            {
                Refuse(value <= 0);
                m_baudRate = value;
            }
        }

        public short DataBits
        {
            get { return m_dataBits; }
            set
            {
                Refuse(value < 5 || value > 8);
                m_dataBits = value;
            }
        }

        /// <summary>
        /// CTS follows this session's own RTS, and DCD and DSR follow its DTR, as through a
        /// loopback plug; a real port reports its input lines as the far end drives them.
        /// </summary>
        public LineState ClearToSendState
        {
            get { return Instrument.RequestToSend; }
        }

        public LineState DataCarrierDetectState
        {
            get { return Instrument.DataTerminalReady; }
        }

        public LineState DataSetReadyState
        {
            get { return Instrument.DataTerminalReady; }
        }

        public LineState DataTerminalReadyState
        {
            get { return Instrument.DataTerminalReady; }
            set
            {
                Refuse(!IsAssertedOrUnasserted(value));
                Instrument.DataTerminalReady = value;
            }
        }

        /// <summary>
        /// Always unasserted in this stub; a real port reports the ring indicator line.
        /// </summary>
        public LineState RingIndicatorState
        {
            get { return LineState.ASRL_STATE_UNASSERTED; }
        }

        public LineState RequestToSendState
        {
            get { return Instrument.RequestToSend; }
            set
            {
                // RTS/CTS flow control owns the line.
                Refuse(!IsAssertedOrUnasserted(value) || (m_flowControl & SerialFlowControl.ASRL_FLOW_RTS_CTS) != 0);
                Instrument.RequestToSend = value;
            }
        }

        public SerialEndConst EndIn
        {
            get { return m_endIn; }
            set
            {
                // A break ends output only.
                Refuse(value < SerialEndConst.ASRL_END_NONE || value > SerialEndConst.ASRL_END_TERMCHAR);
                m_endIn = value;
            }
        }

        public SerialEndConst EndOut
        {
            get { return m_endOut; }
            set
            {
                Refuse(value < SerialEndConst.ASRL_END_NONE || value > SerialEndConst.ASRL_END_BREAK);
                m_endOut = value;
            }
        }

        public SerialFlowControl FlowControl
        {
            get { return m_flowControl; }
            set
            {
                // XON/XOFF alone or with one of the hardware handshakes, never both of those.
                SerialFlowControl hardware = value & ~SerialFlowControl.ASRL_FLOW_XON_XOFF;
                Refuse(hardware != SerialFlowControl.ASRL_FLOW_NONE && hardware != SerialFlowControl.ASRL_FLOW_RTS_CTS &&
                    hardware != SerialFlowControl.ASRL_FLOW_DTR_DSR);
                m_flowControl = value;
            }
        }

        public SerialParity Parity
        {
            get { return m_parity; }
            set { m_parity = value; }
        }

        public SerialStopBits StopBits
        {
            get { return m_stopBits; }
            set { m_stopBits = value; }
        }

        public byte ReplacementCharacter
        {
            get { return m_replacementCharacter; }
            set { m_replacementCharacter = value; }
        }

        public byte XONCharacter
        {
            get { return m_xonCharacter; }
            set { m_xonCharacter = value; }
        }

        public byte XOFFCharacter
        {
            get { return m_xoffCharacter; }
            set { m_xoffCharacter = value; }
        }

        // A setting the port does not take is refused, and the old one kept.
        private static void Refuse(bool refused)
        {
            if (refused)
            {
                throw VisaError.Create(VisaError.ErrorNonSupportedAttrState);
            }
        }

        private static bool IsAssertedOrUnasserted(LineState state)
        {
            return state == LineState.ASRL_STATE_ASSERTED || state == LineState.ASRL_STATE_UNASSERTED;
        }

        /// <summary>
        /// Ignored in this stub; a real serial session sets the driver's input and output buffer
        /// sizes.
        /// </summary>
        public void SetBufferSize(BufferMask mask, int size)
        {
            // The loopback holds any amount of data, so the sizes change nothing.
        }

        // Writes go straight to the loopback, so only discarding the input does anything.
        public void Flush(BufferMask mask, bool discard)
        {
            if ((mask & BufferMask.IO_IN_BUF) != 0 && discard)
            {
                Clear();
            }
        }
    }

    public class TcpipSession : Session, ITcpipInstr
    {
        private string m_hostName;
        private string m_deviceName = "inst0";

        // address: the host, then the device name where there is one
        internal TcpipSession(string resourceName, short interfaceNumber, string[] address)
            : base(resourceName, 6, interfaceNumber)
        {
            m_hostName = address[0];
            if (address.Length > 1)
            {
                m_deviceName = address[1];
            }
        }

        public string Address
        {
            get
            {
                IPAddress ipAddress;
                if (IPAddress.TryParse(m_hostName, out ipAddress))
                {
                    return m_hostName;
                }

                try
                {
                    return Dns.GetHostAddresses(m_hostName)[0].ToString();
                }
                catch (SocketException)
                {
                    throw VisaError.Create(VisaError.ErrorResourceNotFound);
                }
            }
        }

        public string HostName
        {
            get { return m_hostName; }
        }

        public string DeviceName
        {
            get { return m_deviceName; }
        }
    }

    public class UsbSession : Session, IUsb
    {
        private short m_manufacturerId;
        private short m_modelCode;
        private string m_serialNumber;
        private short m_usbInterfaceNumber;

        // address: the manufacturer ID, model code and serial number, then the USB interface
        // number where there is one
        internal UsbSession(string resourceName, short interfaceNumber, string[] address)
            : base(resourceName, 7, interfaceNumber)
        {
            m_manufacturerId = ParseId(address[0]);
            m_modelCode = ParseId(address[1]);
            m_serialNumber = address[2];
            if (address.Length > 3)
            {
                m_usbInterfaceNumber = short.Parse(address[3], CultureInfo.InvariantCulture);
            }
        }

        // An ID is decimal, or hexadecimal after 0x.
        private static short ParseId(string id)
        {
            if (id.StartsWith("0x") || id.StartsWith("0X"))
            {
                return unchecked((short)Convert.ToInt32(id.Substring(2), 16));
            }
            return unchecked((short)int.Parse(id, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Fixed in this stub; a real USB session reports whether the device is IEEE 488.2
        /// compliant.
        /// </summary>
        public bool Is4882Compliant
        {
            get { return true; }
        }

        public short ManufacturerID
        {
            get { return m_manufacturerId; }
        }

        /// <summary>
        /// This name and the model name below are fixed text in this stub; a real USB session
        /// reports the names that the device gives.
        /// </summary>
        public string ManufacturerName
        {
            get { return "Loopback stand-in"; }
        }

        public short ModelCode
        {
            get { return m_modelCode; }
        }

        public string ModelName
        {
            get { return "Loopback instrument"; }
        }

        public short UsbInterfaceNumber
        {
            get { return m_usbInterfaceNumber; }
        }

        public string UsbSerialNumber
        {
            get { return m_serialNumber; }
        }

        public void ControlREN(RENControlConst mode)
        {
            Instrument.ControlRen(mode);
        }
    }
}
