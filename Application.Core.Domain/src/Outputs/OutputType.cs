using System.ComponentModel;

namespace Application.Core.Domain.Outputs
{
    /// <summary>
    /// Kinds of panel outputs, stored as a byte. Wired outputs use 0–8; wireless outputs use
    /// None and the Remote* kinds from 16 up.
    /// </summary>
    public enum OutputType
    {
        [Description("Unused")]
        Unused = 0,
        [Description("Alarm")]
        Alarm = 1,
        [Description("InternalSiren")]
        InternalSiren = 2,
        [Description("Screamer")]
        Screamer = 3,
        [Description("Remote")]
        Remote = 4,
        [Description("FireRelay")]
        FireRelay = 5,
        [Description("Turret")]
        Turret = 6,
        [Description("EXRule")]
        EXRule = 7,
        [Description("Empty")]
        Empty = 8,

        [Description("None")]
        None = 16,
        [Description("RemoteArm")]
        RemoteArm = 17,
        [Description("RemoteDisarm")]
        RemoteDisarm = 18,
        [Description("RemoteHome")]
        RemoteHome = 19,
        [Description("RemotePanic")]
        RemotePanic = 20,
        [Description("RemoteGate")]
        RemoteGate = 21,
        [Description("RemoteExit")]
        RemoteExit = 22,
        [Description("RemoteFire")]
        RemoteFire = 23,
    }
}
