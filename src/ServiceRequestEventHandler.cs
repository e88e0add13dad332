namespace Agilent.TMFramework.InstrumentIO
{
	/// <summary>Represents the method that will handle a service request event</summary>
	public delegate void ServiceRequestEventHandler(object sender, ServiceRequestEventArgs e);
}
