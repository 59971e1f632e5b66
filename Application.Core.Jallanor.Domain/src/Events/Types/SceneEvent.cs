using Application.Core.Utils;

#pragma warning disable 1591

namespace Application.Core.Jallanor.Domain.Events.Types
{
    public class SceneEvent : JallanorEvent, IJallanorSceneEvent
    {
        public override JallanorEventSource Source
        {
            get
            {
                return JallanorEventSource.SCENE;
            }
        }

        /// <summary>
        /// Name is always derived from Type's description. A value assigned to Name is stored in
        /// the base but never returned.
        /// </summary>
        public override string Name
        {
            get
            {
                return Type.EnumDescriptionToString();
            }
        }

        /// <summary>
        /// Detail and SceneName are one value, so setting either changes both.
        /// </summary>
        public override string Detail
        {
            get { return SceneName; }
            set { SceneName = value; }
        }

        public string SceneName { get; set; }

        public SceneEventType Type { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as SceneEvent);
        }

        /// <summary>
        /// Because Name comes from Type, this compares Type's description, SceneName and Detail.
        /// Source is fixed for the type.
        /// </summary>
        public bool Equals(SceneEvent other)
        {
            if (other == null)
                return false;

            return string.Equals(other.Name, Name) &&
                   string.Equals(other.SceneName, SceneName) &&
                   string.Equals(other.Detail, Detail);
        }

        /// <summary>
        /// The Name assignment here has no effect on what Name returns; Type is copied by value.
        /// </summary>
        public override object Clone()
        {
            var ev = this;

            return new SceneEvent
            {
                Name = ev.Name.StringClone(),
                Detail = ev.Detail.StringClone(),
                SceneName = ev.SceneName.StringClone(),
                Type = ev.Type,
            };
        }
    }
}
