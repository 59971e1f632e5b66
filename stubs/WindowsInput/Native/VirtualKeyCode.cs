// Stand-in for the InputSimulator package (WindowsInput): the Windows virtual-key codes in use.
namespace WindowsInput.Native
{
    public enum VirtualKeyCode : ushort
    {
        TAB = 0x09
    }
}
