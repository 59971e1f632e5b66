using Application.Core.Utils;

namespace Application.Core.Domain.RemoteController
{
    /// <summary>
    /// Functions a remote controller button can have; Value is the byte the panel stores per
    /// button.
    /// </summary>
    public static class ButtonFunction
    {
        public static UniversalValue Arm = new UniversalValue(1, nameof(Arm));
        public static UniversalValue Disarm = new UniversalValue(2, nameof(Disarm));
        public static UniversalValue SilentAlarm = new UniversalValue(3, nameof(SilentAlarm));
        public static UniversalValue Alarm = new UniversalValue(4, nameof(Alarm));
    }
}
