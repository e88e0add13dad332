/*
 * Tests how VisaResourceName parses each interface's name forms, along with its equality and
 * validity checks, the obsolete static helpers, alias lookup in the registry and the comparer used
 * for sorting. Also covered are the names DirectIO accepts, the VisaUtil status and version
 * helpers, and VisaException's message and serialization. Short forms come up again and again: a
 * missing board number counts as 0 and a missing type as INSTR, and such names must equal their
 * full form. The alias test writes to HKEY_LOCAL_MACHINE and removes its value afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Agilent.TMFramework.InstrumentIO;
using Microsoft.Win32;
using Xunit;

#pragma warning disable 618 // the obsolete static members are tested too

namespace InstrumentIO.Tests
{
    public class ResourceNameTests
    {
        [Fact]
        public void ParsesGpibNames()
        {
            VisaResourceName name = new VisaResourceName("GPIB1::5::3::INSTR");
            Assert.Equal(VisaInterfaceType.Gpib, name.InterfaceType);
            Assert.Equal(VisaResourceType.Instr, name.ResourceType);
            Assert.True(name.InterfaceNumberPresent);
            Assert.Equal(1, name.InterfaceNumber);
            Assert.Equal(5, name.GpibPrimaryAddress);
            Assert.True(name.GpibSecondaryAddressPresent);
            Assert.Equal(3, name.GpibSecondaryAddress);
            // Segments is the name split on "::"; here all four segments were given.
            Assert.Equal(new string[] { "GPIB1", "5", "3", "INSTR" }, name.Segments);

            // This name is in lower case with no board number and no type. The type still defaults
            // to INSTR, and InterfaceNumberPresent tells the missing board apart from an explicit
            // 0.
            name = new VisaResourceName("gpib::22");
            Assert.Equal(VisaResourceType.Instr, name.ResourceType);
            Assert.False(name.InterfaceNumberPresent);
            Assert.Equal(22, name.GpibPrimaryAddress);
            Assert.False(name.GpibSecondaryAddressPresent);

            Assert.Equal(VisaResourceType.Intfc, new VisaResourceName("GPIB0::INTFC").ResourceType);
            Assert.Equal(VisaResourceType.Servant, new VisaResourceName("GPIB0::SERVANT").ResourceType);
        }

        [Fact]
        public void ParsesVxiAndGpibVxiNames()
        {
            VisaResourceName name = new VisaResourceName("VXI0::8::INSTR");
            Assert.Equal(VisaInterfaceType.Vxi, name.InterfaceType);
            Assert.Equal(VisaResourceType.Instr, name.ResourceType);
            Assert.Equal(8, name.VxiLogicalAddress);

            // GPIB-VXI is its own interface type: the hyphen belongs to the prefix, and the number
            // after it, 2, is the board.
            name = new VisaResourceName("GPIB-VXI2::16::INSTR");
            Assert.Equal(VisaInterfaceType.GpibVxi, name.InterfaceType);
            Assert.Equal(2, name.InterfaceNumber);
            Assert.Equal(16, name.VxiLogicalAddress);

            // MEMACC and BACKPLANE names may leave out the logical address. When a BACKPLANE name
            // gives one, it is reported as present.
            Assert.Equal(VisaResourceType.Memacc, new VisaResourceName("VXI0::MEMACC").ResourceType);
            Assert.Equal(VisaResourceType.Memacc, new VisaResourceName("GPIB-VXI0::MEMACC").ResourceType);
            name = new VisaResourceName("VXI0::1::BACKPLANE");
            Assert.Equal(VisaResourceType.Backplane, name.ResourceType);
            Assert.True(name.VxiLogicalAddressPresent);
            Assert.Equal(1, name.VxiLogicalAddress);
            Assert.Equal(VisaResourceType.Backplane, new VisaResourceName("GPIB-VXI0::BACKPLANE").ResourceType);
        }

        [Fact]
        public void ParsesSerialTcpipAndUsbNames()
        {
            VisaResourceName name = new VisaResourceName("ASRL1::INSTR");
            Assert.Equal(VisaInterfaceType.Asrl, name.InterfaceType);
            Assert.Equal(1, name.InterfaceNumber);

            // A TCPIP INSTR name with only a host has no device name; a third segment before INSTR
            // supplies one.
            name = new VisaResourceName("TCPIP0::scope.example::INSTR");
            Assert.Equal(VisaInterfaceType.TcpIp, name.InterfaceType);
            Assert.Equal(VisaResourceType.Instr, name.ResourceType);
            Assert.Equal("scope.example", name.TcpipHostAddress);
            Assert.False(name.TcpipDeviceNamePresent);

            name = new VisaResourceName("TCPIP0::scope.example::inst1::INSTR");
            Assert.True(name.TcpipDeviceNamePresent);
            Assert.Equal("inst1", name.TcpipDeviceName);

            // SOCKET takes a port segment in the place of a device name.
            name = new VisaResourceName("TCPIP0::scope.example::5025::SOCKET");
            Assert.Equal(VisaResourceType.Socket, name.ResourceType);
            Assert.True(name.TcpipPortPresent);
            Assert.Equal(5025, name.TcpipPort);

            // The USB segments are manufacturer ID, model code and serial number, with an optional
            // interface number before INSTR.
            name = new VisaResourceName("USB0::2391::6000::MY123::INSTR");
            Assert.Equal(VisaInterfaceType.Usb, name.InterfaceType);
            Assert.Equal(2391, name.UsbManufacturerID);
            Assert.Equal(6000, name.UsbModelCode);
            Assert.Equal("MY123", name.UsbSerialNumber);
            Assert.False(name.UsbInterfaceNumberPresent);

            name = new VisaResourceName("USB0::2391::6000::MY123::1::INSTR");
            Assert.True(name.UsbInterfaceNumberPresent);
            Assert.Equal(1, name.UsbInterfaceNumber);

            // The IDs may be hex with 0x or 0X: 0x0957 is 2391 and 0x1770 is 6000, so this name
            // equals its decimal form.
            name = new VisaResourceName("USB0::0x0957::0X1770::MY123::INSTR");
            Assert.Equal(2391, name.UsbManufacturerID);
            Assert.Equal(6000, name.UsbModelCode);
            Assert.True(name == new VisaResourceName("USB0::2391::6000::MY123::INSTR"));
            Assert.True(DirectIO.SupportsVisaResourceName("USB0::0x0957::0x1770::MY123::INSTR"));
        }

        [Fact]
        public void EqualityIsByTheParsedResource()
        {
            // Equality compares the parsed resource, not the text. "GPIB::5" takes board 0 and
            // INSTR, so it equals the full name with the same hash code. An explicit secondary
            // address 0 differs from having none. The == and != operators accept null on either
            // side.
            Assert.True(new VisaResourceName("GPIB::5") == new VisaResourceName("GPIB0::5::INSTR"));
            Assert.Equal(new VisaResourceName("gpib::5").GetHashCode(), new VisaResourceName("GPIB0::5::INSTR").GetHashCode());
            Assert.True(new VisaResourceName("GPIB0::5::0::INSTR") != new VisaResourceName("GPIB0::5::INSTR"));
            Assert.False(new VisaResourceName("GPIB0::5::INSTR").Equals(new VisaResourceName("GPIB1::5::INSTR")));
            Assert.False(new VisaResourceName("TCPIP0::a::INSTR").Equals(new VisaResourceName("TCPIP0::b::INSTR")));
            Assert.False(new VisaResourceName("GPIB0::5::INSTR").Equals(null));
            Assert.True((VisaResourceName)null == (VisaResourceName)null);
            Assert.True(new VisaResourceName("ASRL1::INSTR") != null);
        }

        [Fact]
        public void InvalidNamesAreRefused()
        {
            Assert.True(VisaResourceName.IsValid("GPIB0::5::INSTR"));
            // GPIB primary addresses run from 0 to 30, so 32 is refused.
            Assert.False(VisaResourceName.IsValid("GPIB0::32::INSTR"));
            Assert.False(VisaResourceName.IsValid(null));
            Assert.False(VisaResourceName.IsValid(""));
            Assert.Null(VisaResourceName.TryParse("FOO0::5::INSTR"));
            // TryParse gives null instead of throwing, and ToString returns the text as given, not
            // its normalized form.
            Assert.Equal("gpib::5", VisaResourceName.TryParse("gpib::5").ToString());

            VisaResourceNameFormatException ex = Assert.Throws<VisaResourceNameFormatException>(delegate { new VisaResourceName("GPIB0::x::INSTR"); });
            Assert.Equal("'GPIB0::x::INSTR' is not a valid VISA resource name.", ex.Message);
        }

        [Fact]
        public void ObsoleteStaticMembers()
        {
            Assert.Equal(new string[] { "GPIB0", "5", "INSTR" }, VisaResourceName.SegmentAddress("GPIB0::5::INSTR"));
            // A comma also separates segments here.
            Assert.Equal(new string[] { "a", "b" }, VisaResourceName.SegmentAddress("a,b"));

            VisaInterfaceType interfaceType;
            int interfaceNumber;
            // GetInterfaceInfo accepts lower case and gives board 0 when none is written. An
            // unknown interface throws ArgumentException.
            VisaResourceName.GetInterfaceInfo("gpib-vxi2::8::INSTR", out interfaceType, out interfaceNumber);
            Assert.Equal(VisaInterfaceType.GpibVxi, interfaceType);
            Assert.Equal(2, interfaceNumber);
            VisaResourceName.GetInterfaceInfo("GPIB::5", out interfaceType, out interfaceNumber);
            Assert.Equal(VisaInterfaceType.Gpib, interfaceType);
            Assert.Equal(0, interfaceNumber);
            Assert.Throws<ArgumentException>(delegate { VisaResourceName.GetInterfaceInfo("FOO0::5", out interfaceType, out interfaceNumber); });

            // GetResourceType ignores case and gives INSTR when the type segment is missing.
            Assert.Equal(VisaResourceType.Intfc, VisaResourceName.GetResourceType("gpib0::intfc"));
            Assert.Equal(VisaResourceType.Socket, VisaResourceName.GetResourceType("TCPIP0::h::5025::SOCKET"));
            Assert.Equal(VisaResourceType.Instr, VisaResourceName.GetResourceType("GPIB0::5"));
        }

        [Fact]
        public void AliasesAreExpandedFromTheRegistry()
        {
            // The key path is read by reflection from the private parser, so the test writes
            // exactly where the parser looks.
            Type parser = typeof(VisaResourceName).GetNestedType("VisaResourceNameParser", BindingFlags.NonPublic);
            string aliasKey = (string)parser.GetField("AliasRegistryKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // CreateSubKey opens the key if it exists and needs write access to
            // HKEY_LOCAL_MACHINE.
            RegistryKey key = Registry.LocalMachine.CreateSubKey(aliasKey);
            key.SetValue("benchScope", "GPIB0::7::INSTR");
            try
            {
                VisaResourceName name = new VisaResourceName("benchScope");
                // An alias keeps its own text as Alias and ResourceName. The parsed properties and
                // Segments come from the expanded name.
                Assert.Equal("benchScope", name.Alias);
                Assert.Equal("benchScope", name.ResourceName);
                Assert.Equal("GPIB0::7::INSTR", name.UnaliasedExpandedResourceName);
                Assert.Equal(VisaInterfaceType.Gpib, name.InterfaceType);
                Assert.Equal(7, name.GpibPrimaryAddress);
                Assert.Equal(new string[] { "GPIB0", "7", "INSTR" }, name.Segments);

                using (DirectIO instrument = new DirectIO("benchScope"))
                {
                    // DirectIO opens by the expanded name, so Address is the full GPIB name.
                    Assert.Equal("GPIB0::7::INSTR", instrument.Address);
                }
            }
            finally
            {
                // Only the value is deleted; the key itself stays in the registry.
                key.DeleteValue("benchScope");
                key.Close();
            }
        }

        [Fact]
        public void ComparerSortsBySegmentsWithNumbersInOrder()
        {
            string[] names = { "GPIB1::2::INSTR", "GPIB0::10::INSTR", "gpib0::2", "ASRL1::INSTR", "GPIB0::3::INSTR" };
            Array.Sort(names, VisaResourceNameComparer.Default);
            // Names sort by parsed segments, not by text. The interface comes first, so ASRL
            // precedes GPIB. Then comes the board, so GPIB1::2 is last. Addresses compare as
            // numbers, so 3 precedes 10. "gpib0::2" sorts like GPIB0::2::INSTR.
            Assert.Equal(new string[] { "ASRL1::INSTR", "gpib0::2", "GPIB0::3::INSTR", "GPIB0::10::INSTR", "GPIB1::2::INSTR" }, names);
            Assert.Equal(0, VisaResourceNameComparer.Default.Compare("GPIB0::2::INSTR", "gpib0::2"));
            // Two nulls, or two empty strings, compare equal instead of throwing.
            Assert.Equal(0, VisaResourceNameComparer.Default.Compare(null, null));
            Assert.Equal(0, VisaResourceNameComparer.Default.Compare("", ""));

            // Both arguments must be strings, and the message names the second parameter, b.
            ArgumentException ex = Assert.Throws<ArgumentException>(delegate { VisaResourceNameComparer.Default.Compare("GPIB0::2", 2); });
            Assert.Equal("The argument 'b' must be a string.", ex.Message);
        }

        [Fact]
        public void DirectIOSupportsGpibTcpipSerialAndUsbInstrNames()
        {
            // DirectIO takes INSTR names of GPIB, TCPIP, ASRL and USB. VXI, INTFC, SOCKET and
            // unparsable names give false, and null throws ArgumentNullException.
            Assert.True(DirectIO.SupportsVisaResourceName("GPIB0::5::INSTR"));
            Assert.True(DirectIO.SupportsVisaResourceName("TCPIP0::h::INSTR"));
            Assert.True(DirectIO.SupportsVisaResourceName("ASRL1::INSTR"));
            Assert.True(DirectIO.SupportsVisaResourceName("USB0::1::2::S::INSTR"));
            Assert.False(DirectIO.SupportsVisaResourceName("VXI0::1::INSTR"));
            Assert.False(DirectIO.SupportsVisaResourceName("GPIB0::INTFC"));
            Assert.False(DirectIO.SupportsVisaResourceName("TCPIP0::h::5025::SOCKET"));
            Assert.False(DirectIO.SupportsVisaResourceName("nonsense"));
            Assert.Throws<ArgumentNullException>(delegate { DirectIO.SupportsVisaResourceName(null); });
        }

        [Fact]
        public void VisaUtilTellsStatusCodesAndVersionsApart()
        {
            // ErrorTimeout fails and is not a warning, 0 succeeds, and WarningQueueOverflow both
            // succeeds and counts as a warning.
            Assert.True(VisaUtil.Failed(VisaStatus.ErrorTimeout));
            Assert.False(VisaUtil.Succeeded(VisaStatus.ErrorTimeout));
            Assert.False(VisaUtil.IsWarning(VisaStatus.ErrorTimeout));
            Assert.True(VisaUtil.Succeeded(0));
            Assert.False(VisaUtil.Failed(0));
            Assert.False(VisaUtil.IsWarning(0));
            Assert.True(VisaUtil.IsWarning(VisaStatus.WarningQueueOverflow));
            Assert.True(VisaUtil.Succeeded(VisaStatus.WarningQueueOverflow));

            // The version holds the major number in bits 31 to 20, the minor in bits 19 to 8 and
            // the sub-minor in bits 7 to 0. So 0x00500812 gives 5, 8 and 0x12, and 0xFFF00000
            // gives major 0xFFF without sign extension.
            Assert.Equal(5, VisaUtil.GetMajorVersion(0x00500812));
            Assert.Equal(8, VisaUtil.GetMinorVersion(0x00500812));
            Assert.Equal(0x12, VisaUtil.GetSubMinorVersion(0x00500812));
            Assert.Equal(0xFFF, VisaUtil.GetMajorVersion(unchecked((int)0xFFF00000)));
        }

        [Fact]
        public void VisaExceptionCarriesTheStatusThroughSerialization()
        {
            VisaException ex = new VisaException(VisaStatus.ErrorTimeout, "Read failed");
            Assert.Equal(VisaStatus.ErrorTimeout, ex.ErrorCode);
            // The message is the given text, then a newline, then the status by name and by hex
            // value.
            Assert.Equal("Read failed" + Environment.NewLine + "VISA status ErrorTimeout (0xBFFF0015).", ex.Message);

            // ErrorCode and Message must both survive a BinaryFormatter round trip.
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, ex);
            stream.Position = 0;
            VisaException copy = (VisaException)formatter.Deserialize(stream);
            Assert.Equal(VisaStatus.ErrorTimeout, copy.ErrorCode);
            Assert.Equal(ex.Message, copy.Message);
        }

        [Fact]
        public void FlushWriteAfterCloseThrowsObjectDisposed()
        {
            DirectIO instrument = new DirectIO("GPIB0::18::INSTR");
            instrument.Close();
            // FlushWrite on a closed instrument also throws ObjectDisposedException.
            Assert.Throws<ObjectDisposedException>(delegate { instrument.FlushWrite(); });
        }
    }
}
