/*
 * Holds three flags in bits 0 to 2 of the single-byte parameter at
 * CpxParamIndexes.ContactIdOptions, and each property reads or writes through GetBit and SetBit.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxContactIdOptions : ByteParam
    {
        public CpxContactIdOptions()
            : base(CpxParamIndexes.ContactIdOptions)
        {
        }

        /// <summary>
        /// Bits 3 to 7 have no property here, so setting a flag leaves them as they are only as far
        /// as SetBit keeps the other bits.
        /// </summary>
        public bool IsSystemAccount
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        public bool IsPartitionAccounts
        {
            get => GetBit(1);
            set => SetBit(1, value);
        }

        public bool IsSendSystemEventsToAllAccounts
        {
            get => GetBit(2);
            set => SetBit(2, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
