namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>
    ///   Specifies the possible VISA instrument interface types.
    /// </summary>
    public enum VisaInterfaceType
    {
        /// <summary>GPIB</summary>
        Gpib = 1,
        /// <summary>VXI, VME</summary>
        Vxi = 2,
        /// <summary>Could be either VXI or GPIB</summary>
        GpibVxi = 3,
        /// <summary>Serial</summary>
        Asrl = 4,
        /// <summary>TCP/IP Socket</summary>
        TcpIp = 6,
        /// <summary>
        /// USB instrument interface. The value 5 is not used in this enum.
        /// </summary>
        Usb = 7
    }
}
