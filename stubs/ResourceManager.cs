// Stand-in for the VISA COM resource manager: opens a session on the loopback instrument of a GPIB,
// ASRL, TCPIP or USB INSTR resource name, under its normalized name.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Ivi.Visa.Interop;

namespace Agilent.Visa.Interop.RM
{
    public class SRMClsClass : IResourceManager
    {
        // The normalized name is the upper-case interface with its board number (0 when none is
        // given), the address segments as given and "::INSTR": "gpib::22" gives "GPIB0::22::INSTR".
        public object Open(string resourceName, AccessMode mode, int openTimeout, string optionString)
        {
            string[] segments = resourceName.Split(new string[] { "::" }, StringSplitOptions.None);
            int count = segments.Length;
            if (count > 1 && string.Compare(segments[count - 1], "INSTR", true) == 0)
            {
                count--;
            }
            string[] address = new string[count - 1];
            Array.Copy(segments, 1, address, 0, address.Length);

            string prefix = segments[0].ToUpper();
            int digit = prefix.IndexOfAny("0123456789".ToCharArray());
            string interfaceName = digit < 0 ? prefix : prefix.Substring(0, digit);
            string board = digit < 0 ? "0" : prefix.Substring(digit);
            string name = interfaceName + board;
            foreach (string segment in address)
            {
                name += "::" + segment;
            }
            name += "::INSTR";

            Session session;
            try
            {
                short interfaceNumber = short.Parse(board, CultureInfo.InvariantCulture);
                switch (interfaceName)
                {
                    case "GPIB":
                        session = new GpibSession(name, interfaceNumber, address);
                        break;
                    case "ASRL":
                        session = new SerialSession(name, interfaceNumber);
                        break;
                    case "TCPIP":
                        session = new TcpipSession(name, interfaceNumber, address);
                        break;
                    case "USB":
                        session = new UsbSession(name, interfaceNumber, address);
                        break;
                    default:
                        throw VisaError.Create(VisaError.ErrorResourceNotFound);
                }
            }
            catch (COMException)
            {
                throw;
            }
            catch (Exception)
            {
                // an address that is not a number, or a segment that is missing
                throw VisaError.Create(VisaError.ErrorInvalidResourceName);
            }

            session.Open(mode, openTimeout);
            return session;
        }
    }
}
