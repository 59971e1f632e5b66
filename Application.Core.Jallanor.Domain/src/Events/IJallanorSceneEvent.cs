/*
 * Scene event carrying the scene's name and what happened to it, such as a run.
 */
using Application.Core.Jallanor.Domain.Events.Types;

namespace Application.Core.Jallanor.Domain.Events
{
    public interface IJallanorSceneEvent : IJallanorEvent
    {
        string SceneName { get; set; }
        SceneEventType Type { get; set; }
    }
}
