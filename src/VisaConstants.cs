/*
 * Names integer values for VISA success, null and booleans; the private constructor prevents
 * instances.
 */
namespace Agilent.TMFramework.InstrumentIO
{
    public sealed class VisaConstants 
    {
        public const int Success = 0;
        public const int Null = 0;
        public const int True = 1;
        public const int False = 0;            

        private VisaConstants()
        { 

        }
    }
}
