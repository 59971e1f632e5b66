/*
 * Exposes the CPX system options DWORD as thirteen boolean properties, each tied to one bit from 0
 * to 12 through GetBit and SetBit. Every property reads and writes the same underlying value. A
 * flag set through one property is therefore seen by a later read of the whole value, together
 * with the other flags. Bits above 12 have no property.
 */
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
{
    public class CpxSystemOptions : DwordParam
    {
        public CpxSystemOptions()
            : base(CpxParamIndexes.SystemOptions)
        {
        }

        /// <summary>
        /// Bit 0. Each following property uses the next bit index, with no gaps, up to bit 12 for
        /// IsDefaultsRestoralLock.
        /// </summary>
        public bool IsRequestArmingConfirmationInCaseOfFailure
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        public bool IsAfterDisarmingDisableAlarmHistoryNotification
        {
            get => GetBit(1);
            set => SetBit(1, value);
        }

        public bool IsAllowQuickArmingWithoutUserAuthorization
        {
            get => GetBit(2);
            set => SetBit(2, value);
        }

        public bool IsUseDuressCode
        {
            get => GetBit(3);
            set => SetBit(3, value);
        }

        public bool IsShowFailuresHistoryWithSystemDiode
        {
            get => GetBit(4);
            set => SetBit(4, value);
        }

        public bool IsIgnoreAtsFailure
        {
            get => GetBit(5);
            set => SetBit(5, value);
        }

        public bool IsAccessToAlarmAndFaultMemoryRequiresAuthorization
        {
            get => GetBit(6);
            set => SetBit(6, value);
        }

        public bool IsAlarmsAndInputsInterlockingStatesAreNotDisplayed
        {
            get => GetBit(7);
            set => SetBit(7, value);
        }

        /// <summary>
        /// From bit 8 onward the flags lie beyond the lowest byte of the value, so a one-byte
        /// parameter could not hold them.
        /// </summary>
        public bool IsTemporaryKeyboardLockAfterThreeAccessFailures
        {
            get => GetBit(8);
            set => SetBit(8, value);
        }

        public bool IsShowPartitionArmingModeInsteadOfInputsInterlockingStates
        {
            get => GetBit(9);
            set => SetBit(9, value);
        }

        public bool IsPreventArmingUsingWiredKeypadWhenInputsAreAlarmingOrSabotaged
        {
            get => GetBit(10);
            set => SetBit(10, value);
        }

        /// <summary>
        /// Bits 11 and 12 hold the two lock flags, premises lock and defaults restoral lock.
        /// </summary>
        public bool IsPremisesLock
        {
            get => GetBit(11);
            set => SetBit(11, value);
        }

        public bool IsDefaultsRestoralLock
        {
            get => GetBit(12);
            set => SetBit(12, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
