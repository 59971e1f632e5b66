// Stand-in for the InputSimulator package (WindowsInput): the entry point to simulated input.
namespace WindowsInput
{
    /// <summary>
    /// Sends simulated keyboard input to the foreground window.
    /// </summary>
    public class InputSimulator
    {
        public KeyboardSimulator Keyboard { get; } = new KeyboardSimulator();
    }
}
