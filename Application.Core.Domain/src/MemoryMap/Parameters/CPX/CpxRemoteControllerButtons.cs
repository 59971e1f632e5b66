/*
 * Per-remote-controller button word, 64 Dword entries at indexes 532 to 595 in the DevicesWithZone
 * group; SetValue packs one function byte per button into the four bytes of the word.
 */
using System;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxRemoteControllerButtons : DwordParam
    {
        public CpxRemoteControllerButtons()
            : base(CpxParamIndexes.RemoteControllerButtons)
        {
            Group = ParamGroup.DevicesWithZone;
        }

        public override int ElementCount => CpxParamIndexes.RemoteControllerButtonsCount;

        /// <summary>
        /// One byte per button, button 0 in the low byte.
        /// </summary>
        public void SetValue(int button, byte function)
        {
            // A 32-bit word has four bytes, so only buttons 0 to 3 exist; any other number throws
            // before Value changes.
            if (button < 0 || button > 3)
            {
                throw new ArgumentOutOfRangeException(nameof(button));
            }

            var shift = button * 8;
            // Clears the target byte, then ORs in the new one: button 2 gives shift 16, so Value
            // 0x11223344 with function 0xAB becomes 0x11AB3344.
            Value = (Value & ~(0xFFu << shift)) | ((uint)function << shift);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
