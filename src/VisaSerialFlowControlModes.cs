/*
 * Serial flow-control bit flags; each combined member adds distinct bits, so it equals their
 * bitwise OR.
 */
using System;

namespace Agilent.TMFramework.InstrumentIO
{
    [Flags]
    public enum VisaSerialFlowControlModes
    {
        None = 0,
        XonXoff = 1,
        RtsCts = 2,
        DtrDsr = 4,
        RtsCtsAndXonXoff = RtsCts + XonXoff,
        DtrDsrAndXonXoff = DtrDsr + XonXoff
    }
}
