// Stand-in for the InputSimulator package (WindowsInput): the keyboard half of the simulator.
using System;
using System.Runtime.InteropServices;
using WindowsInput.Native;

namespace WindowsInput
{
    public class KeyboardSimulator
    {
        /// <summary>
        /// Presses the key (without releasing it) through user32's keybd_event; Windows only.
        /// </summary>
        public KeyboardSimulator KeyDown(VirtualKeyCode keyCode)
        {
            keybd_event((byte)keyCode, 0, 0, UIntPtr.Zero);
            return this;
        }

        /// <summary>
        /// Presses and releases the key (keybd_event with KEYEVENTF_KEYUP for the release); Windows only.
        /// </summary>
        public KeyboardSimulator KeyPress(VirtualKeyCode keyCode)
        {
            KeyDown(keyCode);
            keybd_event((byte)keyCode, 0, 2, UIntPtr.Zero);
            return this;
        }

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte virtualKey, byte scanCode, uint flags, UIntPtr extraInfo);
    }
}
