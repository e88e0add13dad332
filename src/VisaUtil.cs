namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>
    /// Provides constants and functions used in using I/O methods for controlling instruments.
    /// </summary>
    public sealed class VisaUtil
    {
        // A private default constructor prevents instantiation of this class.
        private VisaUtil()
        {
        }

        /// <summary>Same as the <see cref="Failed(int)"/> method but taking a 
        /// <see cref="VisaStatus"/> enumeration value as an input parameter.</summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool Failed( VisaStatus status )
        {
            return VisaUtil.Failed((int) status);
        }

        /// <summary>Tests whether a return value from a VISA operation indicates failure, a value less than zero.</summary>
        /// <remarks>The method <see cref="Succeeded(int)">Succeeded</see> returns the opposite result of this method.</remarks>
        /// <param name="status">VISA operation status code parameter.</param>
        /// <returns>True if the operation failed, false if not.</returns>
        public static bool Failed( int status )
        {
            // Zero and every positive warning code count as not failed, so Failed and Succeeded
            // never agree.
            return (status < 0);
        }

        /// <summary>
        /// Same as the <see cref="IsWarning(int)"/> method but taking a 
        /// <see cref="VisaStatus"/> enumeration value as an input parameter.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool IsWarning( VisaStatus status )
        {
            return VisaUtil.IsWarning((int) status);
        }

        /// <summary>
        /// Tests whether a return value from a VISA operation indicates a warning, a value greater than zero.
        /// </summary>
        /// <param name="status">VISA operation status code parameter.</param>
        /// <returns>True if the operation returned a warning, false if not.</returns>
        public static bool IsWarning( int status )
        {
            // Success codes in VisaStatus are positive too, so IsWarning is true for them as well
            // as for the Warning codes.
            return (status > 0);
        }

        /// <summary>
        /// Same as the <see cref="Succeeded(int)"/> method but taking a
        /// <see cref="VisaStatus"/> enumeration value as an input parameter.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool Succeeded( VisaStatus status )
        {
            return VisaUtil.Succeeded((int) status);
        }

        /// <summary>Tests whether a return value from a VISA operation indicates success, a value not less than zero.</summary>
        /// <remarks>The method <see cref="Failed(int)">Failed</see> returns the opposite result of this method.</remarks>
        /// <param name="status">VISA operation status code parameter.</param>
        /// <returns>True if the operation succeeded, false if not.</returns>
        public static bool Succeeded( int status )
        {
            return (status >= 0);
        }

        public static int GetMajorVersion( int version )
        {
            // The mask is widened to long because 0xFFF00000 does not fit in an int. The cast to
            // uint makes the shift fill with zeros, not the sign bit, so the major number stays in
            // 0..4095. Example: 0x00500800 gives major 5.
            return (int) ((uint)(version & (long)0xFFF00000) >> 20);
        }

        public static int GetMinorVersion( int version )
        {
            // Bits 8..19 hold the minor number. Example: 0x00500800 & 0x000FFF00 = 0x00000800,
            // shifted right by 8 gives minor 8.
            return (version & 0x000FFF00) >> 8;
        }

        public static int GetSubMinorVersion( int version )
        {
            // The low 8 bits hold the sub-minor number, range 0..255. Example: 0x00500812 gives
            // 0x12, which is 18.
            return version & 0x000000FF;
        }
    }
}
