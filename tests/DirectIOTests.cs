/*
 * Checks DirectIO's life cycle on a loopback session: a short GPIB name opens under its normalized
 * name, a written line reads back, calls after Close throw ObjectDisposedException, and a name
 * that is not INSTR is refused with an ArgumentException naming address.
 */
using System;
using Agilent.TMFramework.InstrumentIO;
using Xunit;

namespace InstrumentIO.Tests
{
    public class DirectIOTests
    {
        [Fact]
        public void OpensWritesReadsBackAndCloses()
        {
            DirectIO instrument = new DirectIO("gpib::22");
            Assert.Equal("GPIB0::22::INSTR", instrument.Address);

            instrument.WriteLine("*IDN?");
            Assert.Equal("*IDN?", instrument.Read());

            instrument.Close();
            Assert.Throws<ObjectDisposedException>(delegate { instrument.WriteLine("*RST"); });
        }

        [Fact]
        public void OpensOnlyInstrResources()
        {
            ArgumentException ex = Assert.Throws<ArgumentException>(delegate { new DirectIO("GPIB0::INTFC"); });
            Assert.StartsWith("Only INSTR resources can be opened.", ex.Message);
            Assert.Equal("address", ex.ParamName);
        }
    }
}
