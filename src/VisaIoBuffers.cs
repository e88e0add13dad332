using System;

namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>
    /// Specifies flags for selecting the instrument I/O buffers to be manipulated.
    /// </summary>
    [Flags]
    public enum VisaIoBuffers
    {
        /// <summary>Flags the input buffer for clearing.</summary>
        In = 16,
        /// <summary>Flags the output buffer for clearing.</summary>
        Out = 32,
        /// <summary>Flags both the input and output buffers for clearing.</summary>
        Both = In | Out
    }
}
