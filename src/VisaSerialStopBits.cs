/*
 * Serial stop-bit settings, each value ten times the stop-bit count.
 */
namespace Agilent.TMFramework.InstrumentIO
{
    public enum VisaSerialStopBits
    {
        One = 10,
        OneAndAHalf = 15,
        Two = 20
    }
}
