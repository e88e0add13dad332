namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>
    ///   Specifies the methods for parity checking of data bits for the instrument.
    /// </summary>
    public enum VisaSerialParity
    {
        /// <summary>
        /// Values 0..4 are passed through as serial parity settings. Mark and Space mean the parity
        /// bit is held at 1 or 0.
        /// </summary>
        None = 0,
        Odd = 1,
        Even = 2,
        Mark = 3,
        Space = 4
    }
}
