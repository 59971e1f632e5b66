using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Application.Core.Resources;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Scenes;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Editable scene: a name plus the actions it runs.
    /// </summary>
    public class SmartHomeSceneObservable : MvxNotifyPropertyChanged, IListItem, IJallanorScene
    {
        private string _name;
        private IEnumerable<JallanorAction> _actions;

        /// <summary>
        /// A new scene starts with the default name and no actions.
        /// </summary>
        public SmartHomeSceneObservable()
        {
            Name = Resource.NewScene;
            Actions = new ObservableCollection<JallanorAction>();
        }

        public SmartHomeSceneObservable(IJallanorScene scene)
        {
            // The scene's Actions reference is kept as is, not copied.
            Actions = scene.Actions;
            Name = scene.Name;
        }

        public string Name
        {
            // A null or empty name reads back as Resource.NewScene.
            get => string.IsNullOrEmpty(_name) ? Resource.NewScene : _name;
            set => SetProperty(ref _name, value);
        }

        public IEnumerable<JallanorAction> Actions
        {
            get => _actions;
            set => SetProperty(ref _actions, value);
        }

        public override bool Equals(object obj)
        {
            var other = obj as IJallanorScene;

            return other != null && Equals(other);
        }

        /// <summary>
        /// Equal when the names match ordinally and DifferenceWith of the other scene's actions
        /// against these yields nothing.
        /// </summary>
        public bool Equals(IJallanorScene other)
        {
            if (other == null)
            {
                return false;
            }

            return string.Equals(other.Name, Name, StringComparison.Ordinal) &&
                   !other.Actions.DifferenceWith(Actions).Any();
        }

        public string IconResourceName => "MovieOpenOutline";
        /// <summary>
        /// Deep copy: each action is cloned, so editing the copy leaves this scene's actions
        /// untouched. The copy holds a List, not an ObservableCollection.
        /// </summary>
        public object Clone()
        {
            var copy = this;
            return new SmartHomeSceneObservable
            {
                Name = copy.Name.StringClone(),
                Actions = copy.Actions.Select(e => e.Clone() as JallanorAction).ToList()
            };
        }
    }
}
