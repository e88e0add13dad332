namespace Agilent.TMFramework.InstrumentIO
{
	/// <summary>Specifies the native byte order of the instrument.</summary>
	public enum InstrumentByteOrder
	{
		/// <summary>Numbers are stored such that the instrument puts less significant bytes first</summary>
		LittleEndian = 0,

		/// <summary>Numbers are stored such that the instrument puts more significant bytes first</summary>
		BigEndian = 1
	}
}
