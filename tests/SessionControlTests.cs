/*
 * Exercises DirectIO sessions against a loopback instrument that each test looks up by resource
 * address, covering exclusive locks, device clear, triggers, the status byte, service-request
 * events, unbuffered and terminated reads, and the GPIB, serial, TCPIP and USB views of a session.
 * Each test opens its own resource string, so no two tests share one loopback's lock, trigger
 * count or line state. Sessions sit in using blocks, so each is disposed when its block ends, and
 * one lock test closes a session by hand. Several checks depend on call order, such as setting
 * flow control before trying to drive RTS.
 */
using System;
using System.Text;
using System.Threading;
using Agilent.TMFramework.InstrumentIO;
using Ivi.Visa.Interop;
using Xunit;

namespace InstrumentIO.Tests
{
    /// <summary>
    /// Each Fact reads settings and line states back through the same session, and reads the
    /// loopback's recorded state through LoopbackInstrument.Find.
    /// </summary>
    public class SessionControlTests
    {
        [Fact]
        public void LockKeepsOtherSessionsOut()
        {
            // Both sessions open the same address, so the lock taken by the first applies to the
            // second.
            using (DirectIO first = new DirectIO("GPIB0::11::INSTR"))
            using (DirectIO second = new DirectIO("GPIB0::11::INSTR"))
            {
                first.Lock();
                Assert.True(first.Locked);
                Assert.False(second.Locked);

                // Plain IO from the session without the lock fails with ErrorResourceLocked,
                // whereas the timed Lock(100) on the next check waits and then reports
                // ErrorTimeout.
                VisaException ex = Assert.Throws<VisaException>(delegate { second.WriteLine("*RST"); });
                Assert.Equal(VisaStatus.ErrorResourceLocked, ex.ErrorCode);
                ex = Assert.Throws<VisaException>(delegate { second.Lock(100); });
                Assert.Equal(VisaStatus.ErrorTimeout, ex.ErrorCode);
                // The extra constructor arguments ask for a lock with a 100 ms wait, and the
                // expected failure here is ErrorResourceLocked rather than a timeout.
                ex = Assert.Throws<VisaException>(delegate { new DirectIO("GPIB0::11::INSTR", true, 100); });
                Assert.Equal(VisaStatus.ErrorResourceLocked, ex.ErrorCode);

                first.Unlock();
                // Once unlocked, the second session's write is read back through the first, which
                // shows both sessions reach the same loopback.
                second.WriteLine("*RST");
                Assert.Equal("*RST", first.Read());
                // Unlocking a session that no longer holds the lock is an error, not a no-op.
                ex = Assert.Throws<VisaException>(delegate { first.Unlock(); });
                Assert.Equal(VisaStatus.ErrorSessionNotLocked, ex.ErrorCode);
            }

            // closing the session that holds the lock frees it
            DirectIO locked = new DirectIO("GPIB0::11::INSTR", true);
            Assert.True(locked.Locked);
            // Close alone must release the lock, or the 100 ms lock request on the next line would
            // fail.
            locked.Close();
            using (DirectIO other = new DirectIO("GPIB0::11::INSTR", true, 100))
            {
                Assert.True(other.Locked);
            }
        }

        [Fact]
        public void ClearTriggerAndStatusByte()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::12::INSTR"))
            {
                LoopbackInstrument loopback = LoopbackInstrument.Find(instrument.Address);
                // A 100 ms timeout keeps the expected read timeout below short.
                instrument.Timeout = 100;

                Assert.Equal(0, instrument.ReadStatusByte());
                instrument.WriteLine("*IDN?");
                // Before the query the status byte is 0. After the query it is 0x10, and after
                // Clear it returns to 0.
                Assert.Equal(0x10, instrument.ReadStatusByte());
                instrument.Clear();
                Assert.Equal(0, instrument.ReadStatusByte());
                // Clear dropped the pending reply, so nothing is left to read and the read times
                // out.
                VisaException ex = Assert.Throws<VisaException>(delegate { instrument.Read(); });
                Assert.Equal(VisaStatus.ErrorTimeout, ex.ErrorCode);

                // Each AssertTrigger call is counted once by the loopback, so two calls give a
                // count of 2.
                instrument.AssertTrigger();
                instrument.AssertTrigger();
                Assert.Equal(2, loopback.TriggerCount);
            }
        }

        [Fact]
        public void ServiceRequestReachesListenersUntilTheLastIsRemoved()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::13::INSTR"))
            {
                LoopbackInstrument loopback = LoopbackInstrument.Find(instrument.Address);
                ManualResetEvent received = new ManualResetEvent(false);
                short statusByte = 0;
                Exception disposeError = null;
                // The handler records the status byte, then tries to dispose the sending session
                // from inside the callback. The test expects InvalidOperationException, so a
                // session cannot be disposed from its own service-request handler.
                ServiceRequestEventHandler listener = delegate(object sender, ServiceRequestEventArgs e)
                {
                    statusByte = e.StatusByte;
                    try
                    {
                        ((DirectIO)sender).Dispose();
                    }
                    catch (Exception ex)
                    {
                        disposeError = ex;
                    }
                    // Set runs whether or not Dispose threw, so the wait below unblocks in both
                    // cases.
                    received.Set();
                };

                instrument.ServiceRequest += listener;
                loopback.RequestService(0x01);
                // The handler may run on another thread, so the test waits up to five seconds for
                // it instead of checking at once.
                Assert.True(received.WaitOne(5000));
                // The requested 0x01 arrives as 0x41, with bit 0x40 also set.
                Assert.Equal(0x41, statusByte);
                Assert.IsType<InvalidOperationException>(disposeError);

                // Resetting the event first means the 300 ms wait below can only succeed on a new
                // callback.
                received.Reset();
                // The only listener is removed, so the next request must produce no callback.
                instrument.ServiceRequest -= listener;
                loopback.RequestService(0x01);
                Assert.False(received.WaitOne(300));
            }
        }

        [Fact]
        public void UnbufferedWriteSendsTheSliceAndUnbufferedReadGetsIt()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::14::INSTR"))
            {
                byte[] bytes = Encoding.ASCII.GetBytes("xxabcxx");
                // Offset 2 and count 3 send "abc" out of "xxabcxx", and the return value is the
                // number of bytes sent.
                Assert.Equal(3, instrument.UnbufferedWrite(bytes, 2, 3));
                // UnbufferedRead(100) asks for up to 100 bytes and gets back just the three that
                // were written.
                Assert.Equal("abc", Encoding.ASCII.GetString(instrument.UnbufferedRead(100)));
                Assert.Equal((VisaStatus)0, instrument.LastStatus);

                // A negative offset or count is out of range.
                Assert.Throws<ArgumentOutOfRangeException>(delegate { instrument.UnbufferedWrite(bytes, -1, 3); });
                Assert.Throws<ArgumentOutOfRangeException>(delegate { instrument.UnbufferedWrite(bytes, 0, -1); });
                // Offset 5 plus count 3 is 8, past the 7-byte buffer, so this throws
                // ArgumentException rather than an out-of-range error.
                Assert.Throws<ArgumentException>(delegate { instrument.UnbufferedWrite(bytes, 5, 3); });
                Assert.Throws<ArgumentNullException>(delegate { instrument.UnbufferedWrite(null, 0, 1); });
                Assert.Throws<ArgumentOutOfRangeException>(delegate { instrument.UnbufferedRead(-1); });
            }
        }

        [Fact]
        public void ReadStopsAtTheEnabledTerminationCharacter()
        {
            using (DirectIO instrument = new DirectIO("GPIB0::15::INSTR"))
            {
                // The terminator takes effect only once both the character is set and
                // TerminationCharacterEnabled is true.
                instrument.TerminationCharacter = ';';
                instrument.TerminationCharacterEnabled = true;
                instrument.Write("1;2");
                // The read stops at ';' and leaves it out of the result, and LastStatus reports
                // that the stop came from the termination character.
                Assert.Equal("1", instrument.Read());
                Assert.Equal(VisaStatus.SuccessTerminationChar, instrument.LastStatus);
                // The text after the terminator stays queued for the next Read.
                Assert.Equal("2", instrument.Read());
            }
        }

        [Fact]
        public void GpibSession()
        {
            // In "GPIB1::16::3::INSTR", 1 is the interface number, 16 the primary address and 3
            // the secondary address. Only the view that matches the interface type is non-null.
            using (DirectIO instrument = new DirectIO("GPIB1::16::3::INSTR"))
            {
                Assert.Equal(VisaInterfaceType.Gpib, instrument.HardwareInterfaceType);
                Assert.Null(instrument.Serial);
                Assert.Null(instrument.Tcpip);
                Assert.Null(instrument.Usb);

                DirectIO.GpibInstr gpib = instrument.Gpib;
                Assert.Equal(1, gpib.HardwareInterfaceNumber);
                Assert.Equal(16, gpib.PrimaryAddress);
                Assert.Equal(3, gpib.SecondaryAddress);
                Assert.True(gpib.RepeatAddressing);
                Assert.False(gpib.Unaddressing);

                // REN starts asserted, GoToLocalAndDeassert releases it, and SendLocalLockout
                // asserts it again.
                Assert.Equal(VisaLineState.Asserted, gpib.RenState);
                gpib.ControlRen(VisaRenControl.GoToLocalAndDeassert);
                Assert.Equal(VisaLineState.Unasserted, gpib.RenState);
                gpib.SendLocalLockout();
                Assert.Equal(VisaLineState.Asserted, gpib.RenState);
                // The loopback records the last REN mode it received, so this checks the mode each
                // GPIB call sent.
                Assert.Equal(RENControlConst.GPIB_REN_ASSERT_ADDRESS_LLO, LoopbackInstrument.Find(instrument.Address).RenMode);
                gpib.SendGoToLocal();
                Assert.Equal(RENControlConst.GPIB_REN_ADDRESS_GTL, LoopbackInstrument.Find(instrument.Address).RenMode);
            }

            using (DirectIO instrument = new DirectIO("GPIB0::17::INSTR"))
            {
                // With no secondary address in the resource string, SecondaryAddress reads -1.
                Assert.Equal(-1, instrument.Gpib.SecondaryAddress);
            }
        }

        [Fact]
        public void SerialSession()
        {
            using (DirectIO instrument = new DirectIO("ASRL3::INSTR"))
            {
                Assert.Equal(VisaInterfaceType.Asrl, instrument.HardwareInterfaceType);
                Assert.Null(instrument.Gpib);

                DirectIO.SerialInstr serial = instrument.Serial;
                // These are the defaults before any change: 9600 baud, 8 data bits, one stop bit,
                // no parity and no flow control.
                Assert.Equal(9600, serial.BaudRate);
                Assert.Equal(8, serial.DataBits);
                Assert.Equal(VisaSerialStopBits.One, serial.StopBits);
                Assert.Equal(VisaSerialParity.None, serial.Parity);
                Assert.Equal(VisaSerialFlowControlModes.None, serial.FlowControl);
                Assert.Equal('\x11', serial.XonCharacter);
                Assert.Equal('\x13', serial.XoffCharacter);
                Assert.Equal('\0', serial.ReplacementCharacter);

                serial.BaudRate = 115200;
                serial.Parity = VisaSerialParity.Even;
                serial.StopBits = VisaSerialStopBits.Two;
                serial.FlowControl = VisaSerialFlowControlModes.DtrDsrAndXonXoff;
                serial.EndIn = VisaSerialEnd.LastBit;
                Assert.Equal(115200, serial.BaudRate);
                Assert.Equal(VisaSerialParity.Even, serial.Parity);
                Assert.Equal(VisaSerialStopBits.Two, serial.StopBits);
                Assert.Equal(VisaSerialFlowControlModes.DtrDsrAndXonXoff, serial.FlowControl);
                Assert.Equal(VisaSerialEnd.LastBit, serial.EndIn);

                // the loopback plug: RTS drives CTS, DTR drives DSR and DCD
                serial.RequestToSendState = VisaLineState.Unasserted;
                // Through the loopback plug, CTS follows RTS, and DSR and DCD follow DTR.
                serial.DataTerminalReadyState = VisaLineState.Unasserted;
                Assert.Equal(VisaLineState.Unasserted, serial.ClearToSendState);
                Assert.Equal(VisaLineState.Unasserted, serial.DataSetReadyState);
                Assert.Equal(VisaLineState.Unasserted, serial.DataCarrierDetectState);
                serial.RequestToSendState = VisaLineState.Asserted;
                serial.DataTerminalReadyState = VisaLineState.Asserted;
                Assert.Equal(VisaLineState.Asserted, serial.ClearToSendState);
                Assert.Equal(VisaLineState.Asserted, serial.DataSetReadyState);
                Assert.Equal(VisaLineState.Asserted, serial.DataCarrierDetectState);
                // Ring indicator stays unasserted whatever RTS and DTR do.
                Assert.Equal(VisaLineState.Unasserted, serial.RingIndicatorState);

                instrument.WriteLine("abc");
                // WriteLine adds one terminator, so "abc" leaves 3 + 1 = 4 bytes waiting.
                Assert.Equal(4, serial.BytesAvailable);
                serial.SetBufferSize(VisaIoBuffers.Both, 512);
                // Flushing the input buffer with discard set empties it, so nothing is left
                // available.
                serial.Flush(VisaIoBuffers.In, true);
                Assert.Equal(0, serial.BytesAvailable);
            }
        }

        [Fact]
        public void SessionsRefuseSettingsTheyDoNotTakeAndKeepTheOldOnes()
        {
            using (DirectIO instrument = new DirectIO("ASRL4::INSTR"))
            {
                DirectIO.SerialInstr serial = instrument.Serial;
                // Each refused setting throws ErrorNonSupportedAttrState, and the reads after the
                // list show the old value is kept.
                AssertRefused(VisaStatus.ErrorNonSupportedAttrState, delegate { serial.BaudRate = 0; });
                AssertRefused(VisaStatus.ErrorNonSupportedAttrState, delegate { serial.DataBits = 9; });
                AssertRefused(VisaStatus.ErrorNonSupportedAttrState, delegate { serial.DataTerminalReadyState = VisaLineState.Unknown; });
                AssertRefused(VisaStatus.ErrorNonSupportedAttrState, delegate { serial.EndIn = VisaSerialEnd.Break; });
                AssertRefused(VisaStatus.ErrorNonSupportedAttrState, delegate { serial.EndOut = (VisaSerialEnd)4; });
                // Combining RTS/CTS with DTR/DSR is refused, but RTS/CTS alone is accepted on the
                // next line.
                AssertRefused(VisaStatus.ErrorNonSupportedAttrState, delegate { serial.FlowControl = VisaSerialFlowControlModes.RtsCts | VisaSerialFlowControlModes.DtrDsr; });
                serial.FlowControl = VisaSerialFlowControlModes.RtsCts;
                // While RTS/CTS flow control is on, RTS cannot be driven by hand and stays
                // asserted.
                AssertRefused(VisaStatus.ErrorNonSupportedAttrState, delegate { serial.RequestToSendState = VisaLineState.Unasserted; });

                Assert.Equal(9600, serial.BaudRate);
                Assert.Equal(8, serial.DataBits);
                Assert.Equal(VisaLineState.Asserted, serial.DataTerminalReadyState);
                // The defaults are TermChar for EndIn and None for EndOut, unchanged by the
                // refused settings above.
                Assert.Equal(VisaSerialEnd.TermChar, serial.EndIn);
                Assert.Equal(VisaSerialEnd.None, serial.EndOut);
                Assert.Equal(VisaLineState.Asserted, serial.RequestToSendState);
            }

            using (DirectIO instrument = new DirectIO("GPIB0::18::INSTR"))
            {
                // An undefined REN mode gives ErrorInvalidMode, and REN keeps its asserted state.
                AssertRefused(VisaStatus.ErrorInvalidMode, delegate { instrument.Gpib.ControlRen((VisaRenControl)9); });
                Assert.Equal(VisaLineState.Asserted, instrument.Gpib.RenState);
            }
        }

        /// <summary>
        /// Runs the setter, requires a VisaException, and checks its error code against the
        /// expected status.
        /// </summary>
        private static void AssertRefused(VisaStatus status, Action set)
        {
            VisaException ex = Assert.Throws<VisaException>(set);
            Assert.Equal(status, ex.ErrorCode);
        }

        [Fact]
        public void TcpipSession()
        {
            using (DirectIO instrument = new DirectIO("TCPIP0::127.0.0.1::inst1::INSTR"))
            {
                Assert.Equal(VisaInterfaceType.TcpIp, instrument.HardwareInterfaceType);
                Assert.Null(instrument.Usb);

                DirectIO.TcpipInstr tcpip = instrument.Tcpip;
                // When the host is given as a numeric address, IpAddress and HostName both return
                // it unchanged.
                Assert.Equal("127.0.0.1", tcpip.IpAddress);
                Assert.Equal("127.0.0.1", tcpip.HostName);
                Assert.Equal("inst1", tcpip.DeviceName);
            }

            using (DirectIO instrument = new DirectIO("TCPIP0::127.0.0.1::INSTR"))
            {
                // With no device name in the resource string, DeviceName reads "inst0".
                Assert.Equal("inst0", instrument.Tcpip.DeviceName);
            }
        }

        [Fact]
        public void UsbSession()
        {
            // The resource fields map in order to ManufacturerID, ModelCode, UsbSerialNumber and
            // UsbInterfaceNumber, and the 0 after USB gives HardwareInterfaceNumber.
            using (DirectIO instrument = new DirectIO("USB0::0x0957::6000::MY123::2::INSTR"))
            {
                Assert.Equal(VisaInterfaceType.Usb, instrument.HardwareInterfaceType);
                Assert.Null(instrument.Tcpip);

                DirectIO.UsbInstr usb = instrument.Usb;
                Assert.Equal(0x0957, usb.ManufacturerID);
                Assert.Equal(6000, usb.ModelCode);
                Assert.Equal("MY123", usb.UsbSerialNumber);
                Assert.Equal(2, usb.UsbInterfaceNumber);
                Assert.Equal(0, usb.HardwareInterfaceNumber);
                Assert.True(usb.Is4882Compliant);
                // The names only have to be non-empty, since the test expects no particular text.
                Assert.NotEmpty(usb.ManufacturerName);
                Assert.NotEmpty(usb.ModelName);

                // On USB, LocalLockOut is recorded as GPIB_REN_ASSERT_LLO, whereas the GPIB
                // SendLocalLockout call above is recorded as GPIB_REN_ASSERT_ADDRESS_LLO.
                usb.ControlRen(VisaRenControl.LocalLockOut);
                Assert.Equal(RENControlConst.GPIB_REN_ASSERT_LLO, LoopbackInstrument.Find(instrument.Address).RenMode);
                usb.SendGoToLocal();
                Assert.Equal(RENControlConst.GPIB_REN_ADDRESS_GTL, LoopbackInstrument.Find(instrument.Address).RenMode);
            }
        }
    }
}
