// Stand-in for the VISA COM interop layer: the VISA status codes that the stand-in reports, and the
// COMException that carries an error. Most errors come with HRESULT 0x80040000 | (status & 0xFFF); a
// timeout comes with the VISA status itself.
using System.Runtime.InteropServices;

namespace Ivi.Visa.Interop
{
    internal sealed class VisaError
    {
        internal const int SuccessTerminationChar = 0x3FFF0005;
        internal const int SuccessMaxCount = 0x3FFF0006;
        internal const int ErrorResourceLocked = unchecked((int)0xBFFF000F);
        internal const int ErrorResourceNotFound = unchecked((int)0xBFFF0011);
        internal const int ErrorInvalidResourceName = unchecked((int)0xBFFF0012);
        internal const int ErrorTimeout = unchecked((int)0xBFFF0015);
        internal const int ErrorNonSupportedAttrState = unchecked((int)0xBFFF001E);
        internal const int ErrorInvalidFormat = unchecked((int)0xBFFF003F);
        internal const int ErrorInvalidMode = unchecked((int)0xBFFF0091);
        internal const int ErrorSessionNotLocked = unchecked((int)0xBFFF009C);

        private VisaError()
        {
        }

        internal static COMException Create(int status)
        {
            int hresult = status == ErrorTimeout ? status : unchecked((int)0x80040000) | (status & 0xFFF);
            return new COMException(string.Format("VISA error 0x{0:X8}", status), hresult);
        }
    }
}
