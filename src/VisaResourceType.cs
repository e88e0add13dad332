namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>Specifies the possible VISA resource types.</summary>
    public enum VisaResourceType
	{
        /// <summary>Backplane resource</summary>
		Backplane, 
        /// <summary>Message based resource</summary>
        Instr, 
        /// <summary>Interface resource</summary>
        Intfc, 
        /// <summary>Memory access resource</summary>
        Memacc, 
        /// <summary>Resource serving another resource</summary>
        Servant, 
        /// <summary>
        /// Socket resource; it is the last declared member, so its value is 5.
        /// </summary>
        Socket
	}
}
