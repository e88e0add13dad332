namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>Specifies the possible GPIB 488.1 driver remote enable lines states for the instrument.</summary>
    public enum VisaRenControl
    {
        /// <summary>
        /// These values are passed through as remote-enable control modes; keep each number
        /// unchanged.
        /// </summary>
        Deassert = 0,
        Assert = 1,
        GoToLocalAndDeassert = 2,
        AssertAndAddress = 3,
        LocalLockOut = 4,
        AddressAndLocalLockOut = 5,
        AddressAndGoToLocal = 6
    }
}
