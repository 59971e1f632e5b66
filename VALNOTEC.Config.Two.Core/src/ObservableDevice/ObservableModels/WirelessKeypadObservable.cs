/*
 * Adds keypad behaviour to a wireless input: the partition flags are turned into an array of used
 * partition keys, and cloning goes through the keypad factory.
 */
using Application.Core.Domain.Inputs;
using System.Linq;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices.Keypads;
using Application.Core.Factories;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    public class WirelessKeypadObservable : WirelessInputObservable, IWirelessKeypad
    {
        /// <summary>
        /// Отказ от удержания 4-го раздела
        /// </summary>
        /// <remarks>
        /// Ранее, для 3 раздельных кнопок, 4 задавался как 255 (-1)
        /// Но т.к. прибор не может с этим работать, верхние границы были ужаты в число используемых разделов
        /// Теперь, -1 удаляет 4-й раздел
        /// </remarks>
        public static short UnassignedPartition = byte.MaxValue;

        /// <summary>
        /// Returns the keys whose flag is true, in dictionary order: {0: true, 1: false, 2: true}
        /// gives [0, 2]. When no flag is true, it returns an empty array.
        /// </summary>
        public short[] UsedPartitions
        {
            get
            {
                if (!Partitions.Any(kv => kv.Value)) return new short[] { };
                return Partitions.Where(kv => kv.Value).Select(kv => kv.Key).ToArray();
            }
        }

        /// <summary>
        /// True for KP4WObservable and any class derived from it.
        /// </summary>
        public bool SupportMultiPartitions => this is KP4WObservable;

        public WirelessKeypadObservable()
        {
        }

        public WirelessKeypadObservable(WirelessInput input) : base(input)
        {
        }

        public override object Clone()
        {
            return InputFactory.GetWirelessKeypad(this);
        }
    }
}
