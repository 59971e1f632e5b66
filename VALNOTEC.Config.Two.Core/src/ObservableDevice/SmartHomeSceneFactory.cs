using Application.Core.Jallanor.Domain.Scenes;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice
{
    public static class SmartHomeSceneFactory
    {
        /// <summary>
        /// Wraps the scene; unlike the rule factory, it fills in no empty defaults.
        /// </summary>
        public static SmartHomeSceneObservable Get(IJallanorScene scene)
        {
            return new SmartHomeSceneObservable(scene);
        }
    }
}
