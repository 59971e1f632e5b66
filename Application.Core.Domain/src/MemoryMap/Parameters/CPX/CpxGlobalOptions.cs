/*
 * Holds twelve flags in bits 0 to 11 of the double-word parameter at
 * CpxParamIndexes.GlobalOptions, each read and written through GetBit and SetBit with its own
 * fixed bit number. Bits 12 to 31 have no property here. An unwritten parameter reads as zero in a
 * Config, so every flag starts cleared.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxGlobalOptions : DwordParam
    {
        public CpxGlobalOptions()
            : base(CpxParamIndexes.GlobalOptions)
        {
        }

        public bool IsDualSimEnable
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        public bool IsSendSMSImmediately
        {
            get => GetBit(1);
            set => SetBit(1, value);
        }

        /// <summary>
        /// This flag and its siblings for Wi-Fi and Ethernet sit in bits 2, 4 and 11, not in
        /// neighbouring bits, so code that handles all three must name each bit.
        /// </summary>
        public bool IsNotConnectPrimaryServerFirstGprs
        {
            get => GetBit(2);
            set => SetBit(2, value);
        }

        public bool WiFiWpsEnable
        {
            get => GetBit(3);
            set => SetBit(3, value);
        }

        public bool IsNotConnectPrimaryServerFirstWifi
        {
            get => GetBit(4);
            set => SetBit(4, value);
        }

        public bool IsEmbeddedHttpServer
        {
            get => GetBit(5);
            set => SetBit(5, value);
        }

        public bool IsCyclicTestsSendToServer
        {
            get => GetBit(6);
            set => SetBit(6, value);
        }

        public bool IsEventsSentToServer
        {
            get => GetBit(7);
            set => SetBit(7, value);
        }

        public bool IsEventsSentToUser
        {
            get => GetBit(8);
            set => SetBit(8, value);
        }

        public bool IsCommandAnswers
        {
            get => GetBit(9);
            set => SetBit(9, value);
        }

        /// <summary>
        /// Bit 10 sits between the command-answer flag and the Ethernet flag; moving a bit number
        /// here changes what every stored configuration means.
        /// </summary>
        public bool FlushSmsFifoOnDisarm
        {
            get => GetBit(10);
            set => SetBit(10, value);
        }

        public bool IsNotConnectPrimaryServerFirstEth
        {
            get => GetBit(11);
            set => SetBit(11, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
