namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>
    ///   Specifies the methods for terminating a read operation for the instrument.
    /// </summary>
    public enum VisaSerialEnd
    {
        /// <summary>
        /// Values 0..3 select how a serial read is terminated. None ends the read on no special
        /// condition.
        /// </summary>
        None = 0,
        LastBit = 1,
        TermChar = 2,
        Break = 3
    }
}
