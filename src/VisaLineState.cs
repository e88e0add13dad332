namespace Agilent.TMFramework.InstrumentIO
{
	/// <summary>Defines the signal/line states of the interface.</summary>
	public enum VisaLineState
	{
		/// <summary>
		/// Unknown is -1, so any value below zero means the line state could not be determined.
		/// </summary>
		Asserted = +1, 
		Unasserted = +0,
		Unknown = -1
	}
}
