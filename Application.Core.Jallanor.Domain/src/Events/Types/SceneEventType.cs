using System.ComponentModel;

namespace Application.Core.Jallanor.Domain.Events.Types
{
    /// <summary>
    /// The description is the event name the panel reports, so running scene "Evening" is the
    /// event SCENE-RUN-Evening.
    /// </summary>
    public enum SceneEventType
    {
        [Description("RUN")]
        Run
    }
}
