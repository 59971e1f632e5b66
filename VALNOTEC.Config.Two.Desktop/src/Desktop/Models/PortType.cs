namespace VALNOTEC.Config.Two.Desktop.Models
{
	/// <summary>
	/// Kinds of connection used to reach a device.
	/// </summary>
	public enum PortType
	{
		Bluetooth,
		RS232,
		USB
	}
}
