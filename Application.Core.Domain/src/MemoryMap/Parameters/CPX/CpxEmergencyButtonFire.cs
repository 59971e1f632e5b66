/*
 * Uses the double-word parameter at CpxParamIndexes.EmergencyButtonFire as a bit mask with one bit
 * per output, which SetButton switches.
 */
using System;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEmergencyButtonFire : DwordParam
    {
        public CpxEmergencyButtonFire()
            : base(CpxParamIndexes.EmergencyButtonFire)
        {
        }

        /// <summary>
        /// One bit per output.
        /// </summary>
        public void SetButton(int output, bool isSet)
        {
            // A double word has 32 bits, so outputs 0 to 31 are accepted; output 5 touches bit 5,
            // and output 32 throws.
            if (output < 0 || output > 31)
            {
                throw new ArgumentOutOfRangeException(nameof(output));
            }

            SetBit(output, isSet);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
