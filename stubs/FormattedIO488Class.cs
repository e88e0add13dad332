// Stand-in for the VISA COM formatted I/O object: buffered text, number, list and IEEE 488.2 block
// I/O over the IMessage session in IO, formatted in the invariant culture.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Ivi.Visa.Interop
{
    public class FormattedIO488Class : IFormattedIO488
    {
        private IMessage m_io;
        private bool m_instrumentBigEndian = true;
        private MemoryStream m_writeBuffer = new MemoryStream();
        private int m_writeBufferSize = 4096;
        private int m_readBufferSize = 4096;
        // the bytes of the current response read from the session, and how far they are used
        private byte[] m_readBuffer = new byte[0];
        private int m_readPosition;
        // why the last session read stopped; SuccessMaxCount while the response goes on
        private int m_readStatus;

        public IMessage IO
        {
            get { return m_io; }
            set { m_io = value; }
        }

        public bool InstrumentBigEndian
        {
            get { return m_instrumentBigEndian; }
            set { m_instrumentBigEndian = value; }
        }

        public void SetBufferSize(BufferMask mask, int size)
        {
            if ((mask & BufferMask.IO_IN_BUF) != 0)
            {
                m_readBufferSize = Math.Max(size, 1);
            }
            if ((mask & BufferMask.IO_OUT_BUF) != 0)
            {
                m_writeBufferSize = Math.Max(size, 1);
            }
        }

        public void FlushWrite(bool sendEND)
        {
            byte[] bytes = m_writeBuffer.ToArray();
            m_writeBuffer.SetLength(0);
            if (bytes.Length == 0)
            {
                return;
            }

            bool sendEndEnabled = m_io.SendEndEnabled;
            m_io.SendEndEnabled = sendEND;
            try
            {
                m_io.Write(ref bytes, bytes.Length);
            }
            finally
            {
                m_io.SendEndEnabled = sendEndEnabled;
            }
        }

        public void FlushRead()
        {
            m_readBuffer = new byte[0];
            m_readPosition = 0;
        }

        public void WriteString(string data, bool flushAndEND)
        {
            Append(Encoding.ASCII.GetBytes(data));
            if (flushAndEND)
            {
                FlushWrite(true);
            }
        }

        public void WriteNumber(object data, IEEEASCIIType type, bool flushAndEND)
        {
            WriteString(FormatNumber(data, type), flushAndEND);
        }

        public void WriteList(ref object data, IEEEASCIIType type, string listSeparator, bool flushAndEND)
        {
            StringBuilder list = new StringBuilder();
            foreach (object item in (Array)data)
            {
                if (list.Length > 0)
                {
                    list.Append(listSeparator);
                }
                list.Append(FormatNumber(item, type));
            }
            WriteString(list.ToString(), flushAndEND);
        }

        // The command, then #<digits of the length><length><bytes>, items in the instrument's
        // byte order.
        public void WriteIEEEBlock(string command, object data, bool flushAndEND)
        {
            Array items = (Array)data;
            int itemSize = Marshal.SizeOf(items.GetType().GetElementType());
            byte[] block = new byte[items.Length * itemSize];
            Buffer.BlockCopy(items, 0, block, 0, block.Length);
            SwapToInstrumentOrder(block, itemSize);

            string length = block.Length.ToString(CultureInfo.InvariantCulture);
            Append(Encoding.ASCII.GetBytes(command + "#" + length.Length + length));
            Append(block);
            if (flushAndEND)
            {
                FlushWrite(true);
            }
        }

        // One whole response, to END or the enabled termination character.
        public string ReadString()
        {
            BeginResponse();
            MemoryStream response = new MemoryStream();
            for (int b = NextByte(); b != -1; b = NextByte())
            {
                response.WriteByte((byte)b);
            }
            return Encoding.ASCII.GetString(response.ToArray());
        }

        // The next number of the response, as a double whatever the type.
        public object ReadNumber(IEEEASCIIType type, bool flushToEND)
        {
            BeginResponse();
            int b = NextByte();
            while (b != -1 && char.IsWhiteSpace((char)b))
            {
                b = NextByte();
            }

            StringBuilder number = new StringBuilder();
            while (b != -1 && b != ',' && b != ';' && !char.IsWhiteSpace((char)b))
            {
                number.Append((char)b);
                b = NextByte();
            }

            if (flushToEND)
            {
                DropResponse();
            }
            // type is ignored in this stub; the VISA COM ReadNumber converts the value to the type
            // asked for, such as a 16-bit integer for ASCIIType_I2.
            return ParseNumber(number.ToString());
        }

        public object ReadList(IEEEASCIIType type, string listSeparator)
        {
            string response = ReadString().TrimEnd('\r', '\n');
            string[] items = new string[0];
            if (response.Length > 0)
            {
                items = response.Split(new string[] { listSeparator }, StringSplitOptions.None);
            }

            Type elementType = ElementType(type);
            Array list = Array.CreateInstance(elementType, items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                object item = items[i];
                if (type != IEEEASCIIType.ASCIIType_BSTR)
                {
                    item = ParseNumber(items[i].Trim());
                    if (type != IEEEASCIIType.ASCIIType_Any)
                    {
                        item = Convert.ChangeType(item, elementType, CultureInfo.InvariantCulture);
                    }
                }
                list.SetValue(item, i);
            }
            return list;
        }

        public object ReadIEEEBlock(IEEEBinaryType type, bool seekToBlock, bool flushToEND)
        {
            BeginResponse();
            // A byte equal to the termination character inside the block is data.
            bool terminationCharacterEnabled = m_io.TerminationCharacterEnabled;
            m_io.TerminationCharacterEnabled = false;
            try
            {
                int b = NextByte();
                while (seekToBlock && b != -1 && b != '#')
                {
                    b = NextByte();
                }
                int digits = NextByte() - '0';
                if (b != '#' || digits < 1 || digits > 9)
                {
                    throw VisaError.Create(VisaError.ErrorInvalidFormat);
                }

                int length = 0;
                for (int i = 0; i < digits; i++)
                {
                    int digit = NextByte() - '0';
                    if (digit < 0 || digit > 9)
                    {
                        throw VisaError.Create(VisaError.ErrorInvalidFormat);
                    }
                    length = length * 10 + digit;
                }

                byte[] block = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    b = NextByte();
                    if (b == -1)
                    {
                        throw VisaError.Create(VisaError.ErrorInvalidFormat);
                    }
                    block[i] = (byte)b;
                }

                if (flushToEND)
                {
                    DropResponse();
                }

                Type elementType = ElementType(type);
                int itemSize = Marshal.SizeOf(elementType);
                SwapToInstrumentOrder(block, itemSize);
                Array items = Array.CreateInstance(elementType, length / itemSize);
                Buffer.BlockCopy(block, 0, items, 0, items.Length * itemSize);
                return items;
            }
            finally
            {
                m_io.TerminationCharacterEnabled = terminationCharacterEnabled;
            }
        }

        // Adds bytes to the write buffer, sending it without END each time it is full and more
        // bytes come, so that the last byte is always left for a flush with END.
        private void Append(byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                if (m_writeBuffer.Length >= m_writeBufferSize)
                {
                    FlushWrite(false);
                }
                m_writeBuffer.WriteByte(b);
            }
        }

        // Starts a new response once the last one is used up.
        private void BeginResponse()
        {
            if (m_readPosition >= m_readBuffer.Length)
            {
                m_readStatus = VisaError.SuccessMaxCount;
            }
        }

        // The next byte of the current response, read from the session a read buffer at a time;
        // -1 at its end.
        private int NextByte()
        {
            while (m_readPosition >= m_readBuffer.Length)
            {
                if (m_readStatus != VisaError.SuccessMaxCount)
                {
                    return -1;
                }
                m_readBuffer = m_io.Read(m_readBufferSize);
                m_readPosition = 0;
                m_readStatus = m_io.LastStatus;
            }
            return m_readBuffer[m_readPosition++];
        }

        private void DropResponse()
        {
            while (NextByte() != -1)
            {
            }
        }

        private void SwapToInstrumentOrder(byte[] block, int itemSize)
        {
            if (m_instrumentBigEndian == BitConverter.IsLittleEndian)
            {
                for (int i = 0; i + itemSize <= block.Length; i += itemSize)
                {
                    Array.Reverse(block, i, itemSize);
                }
            }
        }

        // Integers plain; R4 and R8, and Any for a float or double, so that they read back as the
        // same value.
        private static string FormatNumber(object value, IEEEASCIIType type)
        {
            if (type == IEEEASCIIType.ASCIIType_R4 || (type == IEEEASCIIType.ASCIIType_Any && value is float))
            {
                return Convert.ToSingle(value).ToString("R", CultureInfo.InvariantCulture);
            }
            if (type == IEEEASCIIType.ASCIIType_R8 || (type == IEEEASCIIType.ASCIIType_Any && value is double))
            {
                return Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object ParseNumber(string text)
        {
            double value;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw VisaError.Create(VisaError.ErrorInvalidFormat);
            }
            return value;
        }

        private static Type ElementType(IEEEASCIIType type)
        {
            switch (type)
            {
                case IEEEASCIIType.ASCIIType_UI1: return typeof(byte);
                case IEEEASCIIType.ASCIIType_I2: return typeof(short);
                case IEEEASCIIType.ASCIIType_I4: return typeof(int);
                case IEEEASCIIType.ASCIIType_R4: return typeof(float);
                case IEEEASCIIType.ASCIIType_R8: return typeof(double);
                case IEEEASCIIType.ASCIIType_BSTR: return typeof(string);
                default: return typeof(object);
            }
        }

        private static Type ElementType(IEEEBinaryType type)
        {
            switch (type)
            {
                case IEEEBinaryType.BinaryType_I2: return typeof(short);
                case IEEEBinaryType.BinaryType_I4: return typeof(int);
                case IEEEBinaryType.BinaryType_R4: return typeof(float);
                case IEEEBinaryType.BinaryType_R8: return typeof(double);
                default: return typeof(byte);
            }
        }
    }
}
