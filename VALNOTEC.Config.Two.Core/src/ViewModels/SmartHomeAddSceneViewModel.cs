using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.MvvmApp.Models.ListModels.Wrappers;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Jallanor.Domain.Scenes;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Dialog that lists every configured scene and returns the wrappers the user checked.
    /// </summary>
    public class SmartHomeAddSceneViewModel : BaseDialogViewModel<ObservableCollection<IJallanorScene>, ICollection<CheckableObjectWrapper>>
    {
        private ICollection<CheckableObjectWrapper> _scenes;
        
        private readonly IDataContext _context;

        public override string Title => Resource.Scenes;

        public ICollection<CheckableObjectWrapper> Scenes
        {
            get => _scenes;
            set => SetProperty(ref _scenes, value);
        }

        public SmartHomeAddSceneViewModel(IDataContext context)
        {
            _context = context;

            Scenes = new ObservableCollection<CheckableObjectWrapper>();
        }

        public async void SaveCommand()
        {
            // Returns a new list. It is empty, not null, when nothing is checked.
            var listToSend = Scenes.Where(e => e.IsSelected).ToList();
            await CloseCommand(listToSend);
        }

        public override void Prepare(ObservableCollection<IJallanorScene> selectedScenes)
        {
            foreach (var scene in _context.CpxObservableDevice.SmartHomeConfiguration.Scenes)
            {
                var item = new CheckableObjectWrapper(scene);
                Scenes.Add(item);
            }
            
            // Preselection is matched by Equals against the configured scenes. A passed-in scene
            // with no match is dropped from the result.
            foreach (var scene in selectedScenes)
            {
                var existedScene = Scenes.FirstOrDefault(e => e.Content.Equals(scene));
                if (existedScene != null)
                    existedScene.IsSelected = true;
            }

            RaisePropertyChanged(() => Scenes);
        }
    }
}
