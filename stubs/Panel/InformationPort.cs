// Stands in for the device: the port a simulated panel reports its events on
// (IInformationSerialPortAdapter). The panel takes nothing written to it.
using Application.Core.Interfaces;

namespace Panel
{
    public class InformationPort : PanelPort, IInformationSerialPortAdapter
    {
        internal InformationPort()
        {
        }

        public override void Write(byte[] buffer)
        {
        }
    }
}
