/*
 * Tests DirectIO's formatted I/O against the loopback instrument, which gives back what was
 * written. Numbers, lists and IEEE blocks are written and then read back. The tests also pin down
 * when buffered data is actually sent, how much of a response a read drops, which byte order a
 * block uses and which culture formats numbers. Each test opens its own GPIB address.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using Agilent.TMFramework.InstrumentIO;
using Xunit;

namespace InstrumentIO.Tests
{
    public class FormattedIOTests
    {
        [Fact]
        public void NumbersReadBackAsWritten()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::3::INSTR"))
            {
                instrument.WriteNumber((byte)200);
                Assert.Equal(200, instrument.ReadNumberAsByte());
                instrument.WriteNumber((short)-1234);
                Assert.Equal(-1234, instrument.ReadNumberAsInt16());
                instrument.WriteNumber(123456789);
                Assert.Equal(123456789, instrument.ReadNumberAsInt32());
                instrument.WriteNumber(0.1f);
                // The float is compared exactly, so the written text must carry enough digits for
                // 0.1f to round-trip to the same float.
                Assert.Equal(0.1f, instrument.ReadNumberAsSingle());
                instrument.WriteNumber(Math.PI);
                // Math.PI is likewise compared exactly, so the double needs its full round-trip
                // precision in the text.
                Assert.Equal(Math.PI, instrument.ReadNumberAsDouble());
                // The cast to object selects the untyped overload. The untyped ReadNumber is
                // expected to equal the double 2.5.
                instrument.WriteNumber((object)2.5);
                Assert.Equal(2.5, instrument.ReadNumber());
            }
        }

        [Fact]
        public void ReadNumberWithAutoFlushDropsTheRestOfTheResponse()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::4::INSTR"))
            {
                // Two responses are queued before any read. The first read takes 1.5 and, with
                // AutoFlush left at its default, drops ",2.5" and the rest of that response. That
                // is why the second read gets 3.
                instrument.WriteLine("1.5,2.5");
                instrument.WriteLine("3");
                Assert.Equal(1.5, instrument.ReadNumberAsDouble());
                Assert.Equal(3.0, instrument.ReadNumberAsDouble());
            }
        }

        [Fact]
        public void ListsReadBackAsWritten()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::5::INSTR"))
            {
                // With a semicolon as separator, the comma inside "CURR,DC" below stays inside one
                // element instead of splitting it.
                instrument.ListSeparator = ";";

                instrument.WriteList(new byte[] { 0, 7, 255 });
                Assert.Equal(new byte[] { 0, 7, 255 }, instrument.ReadListAsByteArray());
                instrument.WriteList(new short[] { -3, 400 });
                Assert.Equal(new short[] { -3, 400 }, instrument.ReadListAsInt16Array());
                instrument.WriteList(new int[] { -70000, 1 });
                Assert.Equal(new int[] { -70000, 1 }, instrument.ReadListAsInt32Array());
                instrument.WriteList(new float[] { 0.1f, -2.5f });
                Assert.Equal(new float[] { 0.1f, -2.5f }, instrument.ReadListAsSingleArray());
                instrument.WriteList(new double[] { 1e-9, Math.E });
                Assert.Equal(new double[] { 1e-9, Math.E }, instrument.ReadListAsDoubleArray());
                instrument.WriteList(new string[] { "VOLT", "CURR,DC" });
                Assert.Equal(new string[] { "VOLT", "CURR,DC" }, instrument.ReadListAsStringArray());
                // The untyped ReadList gives its elements as doubles, so the int 1 is expected
                // back as 1.0.
                instrument.WriteList(new object[] { 1, 2.5 });
                Assert.Equal(new object[] { 1.0, 2.5 }, instrument.ReadList());
            }
        }

        [Fact]
        public void BlocksReadBackInEitherByteOrder()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::6::INSTR"))
            {
                // Big-endian is the default. A one-element Int16 block is "#12", meaning one
                // length digit and a length of 2, followed by the bytes 00 01. Little-endian gives
                // 01 00 instead. UnbufferedRead(10) gets just the five bytes there are.
                Assert.Equal(InstrumentByteOrder.BigEndian, instrument.InstrumentByteOrder);
                instrument.WriteIeeeBlock(new short[] { 1 });
                Assert.Equal(new byte[] { (byte)'#', (byte)'1', (byte)'2', 0, 1 }, instrument.UnbufferedRead(10));

                instrument.InstrumentByteOrder = InstrumentByteOrder.LittleEndian;
                instrument.WriteIeeeBlock(new short[] { 1 });
                Assert.Equal(new byte[] { (byte)'#', (byte)'1', (byte)'2', 1, 0 }, instrument.UnbufferedRead(10));

                // Every block type must round-trip in both orders, so reading swaps bytes exactly
                // as writing did.
                foreach (InstrumentByteOrder order in new InstrumentByteOrder[] { InstrumentByteOrder.BigEndian, InstrumentByteOrder.LittleEndian })
                {
                    instrument.InstrumentByteOrder = order;
                    instrument.WriteIeeeBlock(new short[] { -2, 300 });
                    Assert.Equal(new short[] { -2, 300 }, instrument.ReadIeeeBlockAsInt16Array());
                    instrument.WriteIeeeBlock(new int[] { -2, 70000 });
                    Assert.Equal(new int[] { -2, 70000 }, instrument.ReadIeeeBlockAsInt32Array());
                    instrument.WriteIeeeBlock(new float[] { 0.1f });
                    Assert.Equal(new float[] { 0.1f }, instrument.ReadIeeeBlockAsSingleArray());
                    instrument.WriteIeeeBlock(new double[] { Math.PI, -1 });
                    Assert.Equal(new double[] { Math.PI, -1 }, instrument.ReadIeeeBlockAsDoubleArray());
                }

                // a termination character inside a block is data
                instrument.TerminationCharacterEnabled = true;
                // All three bytes, '\n' included, are expected back even with the termination
                // character enabled.
                instrument.WriteIeeeBlock(new byte[] { 1, (byte)'\n', 2 });
                Assert.Equal(new byte[] { 1, (byte)'\n', 2 }, instrument.ReadIeeeBlockAsByteArray());

                instrument.WriteIeeeBlock("hello");
                Assert.Equal("hello", instrument.ReadIeeeBlockAsString());
            }
        }

        [Fact]
        public void ReadIeeeBlockSeeksToTheBlockOnlyWhenAsked()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::7::INSTR"))
            {
                // With AutoFlush off, "CURVE " and the block go out together as one message at
                // FlushWrite. Passing true lets the read skip the text before the '#'.
                instrument.AutoFlush = false;
                instrument.Write("CURVE ");
                instrument.WriteIeeeBlock(new byte[] { 9, 8 });
                instrument.FlushWrite();
                Assert.Equal(new byte[] { 9, 8 }, instrument.ReadIeeeBlockAsByteArray(true));

                instrument.AutoFlush = true;
                // AutoFlush sends this at once. Without the seek argument, a response starting
                // with "CURVE" instead of '#' is refused with ErrorInvalidFormat.
                instrument.Write("CURVE #12ab");
                VisaException ex = Assert.Throws<VisaException>(delegate { instrument.ReadIeeeBlockAsByteArray(); });
                Assert.Equal(VisaStatus.ErrorInvalidFormat, ex.ErrorCode);
            }
        }

        [Fact]
        public void WriteFormatsInTheInvariantCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes 1.5 as "1,5", so the check below shows that formatting ignores the
            // thread culture. The finally restores the culture for later tests.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (DirectIO instrument = new DirectIO("GPIB0::8::INSTR"))
                {
                    instrument.WriteLine("VOLT {0}", 1.5);
                    Assert.Equal("VOLT 1.5", instrument.Read());
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void BuffersHoldTheDataUntilFlushed()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::9::INSTR"))
            {
                // A short timeout keeps the expected timeout quick.
                instrument.Timeout = 200;
                instrument.AutoFlush = false;
                instrument.WriteLine("ab");
                // With AutoFlush off, the line is still in the write buffer and has not been sent,
                // so the read times out.
                VisaException ex = Assert.Throws<VisaException>(delegate { instrument.Read(); });
                Assert.Equal(VisaStatus.ErrorTimeout, ex.ErrorCode);
                instrument.FlushWrite();
                Assert.Equal("ab", instrument.Read());

                // a full write buffer is sent without END
                instrument.SetWriteBufferSize(4);
                // Six bytes go into a four-byte buffer. "abcd" is sent when the buffer fills and
                // UnbufferedRead(4) takes exactly those bytes, while "ef" waits for FlushWrite.
                instrument.Write("abcdef");
                Assert.Equal("abcd", Encoding.ASCII.GetString(instrument.UnbufferedRead(4)));
                instrument.FlushWrite();
                Assert.Equal("ef", instrument.Read());

                // FlushRead drops what the read buffer holds of a response
                instrument.WriteLine("1,2,3");
                instrument.FlushWrite();
                // AutoFlush is still off, so this read leaves ",2,3" behind. Without FlushRead,
                // the next number would come from there rather than from "4".
                Assert.Equal(1.0, instrument.ReadNumberAsDouble());
                instrument.FlushRead();
                instrument.WriteLine("4");
                instrument.FlushWrite();
                Assert.Equal(4.0, instrument.ReadNumberAsDouble());

                // the read buffer holds at most its size; a longer response is still read whole
                instrument.SetReadBufferSize(2);
                instrument.WriteLine("5,6,789");
                instrument.FlushWrite();
                Assert.Equal(5.0, instrument.ReadNumberAsDouble());
                // With a two-byte read buffer, FlushRead after 5 still leaves 6 and then "789" to
                // be read.
                instrument.FlushRead();
                Assert.Equal(6.0, instrument.ReadNumberAsDouble());
                Assert.Equal("789", instrument.Read());
            }
        }

        [Fact]
        public void ReadNumberOfTextThrowsInvalidFormat()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::10::INSTR"))
            {
                // A response that is not a number fails as a VisaException with
                // ErrorInvalidFormat.
                instrument.WriteLine("OVERLOAD");
                VisaException ex = Assert.Throws<VisaException>(delegate { instrument.ReadNumberAsDouble(); });
                Assert.Equal(VisaStatus.ErrorInvalidFormat, ex.ErrorCode);
            }
        }
    }
}
