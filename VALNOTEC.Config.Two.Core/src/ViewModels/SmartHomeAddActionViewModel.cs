using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.DataContext;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using MvvmCross;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Actions.Types.ZWave;
using Application.Core.Domain.SmartDevices;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Dialog that lists the controller's devices. Picking one opens the property dialog, and this
    /// dialog closes with the action built there.
    /// </summary>
    public class SmartHomeAddActionViewModel : BaseDialogViewModel<ISmartHomeActionsHolder, SmartHomeActionObservable>, IAddRemoveModel
    {
        private ObservableCollection<SmartDeviceViewModel> _smartDeviceViewModels;

        private ISmartHomeActionsHolder _parentModel;
        
        private readonly IDataContext _context;

        public ObservableCollection<SmartDeviceViewModel> SmartDeviceViewModels
        {
            get => _smartDeviceViewModels;
            set => SetProperty(ref _smartDeviceViewModels, value);
        }

        public override string Title => Resource.AddingActions;

        public bool AddedItem { get; set; }

        public bool RemovedItem { get; set; }

        public int SavedIndex { get; set; }

        public bool IsMultiList { get; set; }


        public SmartHomeAddActionViewModel(IDataContext context)
        {
            _context = context;

            CreateObservableCollections();
            // The device list is filled from the data context at construction, before Prepare
            // supplies the parent.
            InitializeCollection();
        }

        private void CreateObservableCollections()
        {
            SmartDeviceViewModels = new ObservableCollection<SmartDeviceViewModel>();
        }

        public override void ViewAppearing()
        {
            RemovedItem = true;
        }

        public void Clear()
        {
            foreach (var item in SmartDeviceViewModels)
            {
                item.Dispose();
            }

            CreateObservableCollections();
        }

        public void SetContentCommand(object item)
        {
            // Selections are ignored before Prepare sets the parent and after ViewDestroy clears
            // it.
            if (_parentModel == null) return;
            if (item is int intValue)
            {
                // A negative index, such as -1 from IndexOf for an unknown view model, is ignored.
                if (intValue >= 0)
                    SetContent(SmartDeviceViewModels.ElementAtOrDefault(intValue)?.SmartDevice);
            }
        }

        public async void SetContent(SmartDeviceObservable smartDeviceObservable)
        {
            var smartDeviceViewModel = SmartDeviceViewModels.FirstOrDefault(s => s.SmartDevice.Equals(smartDeviceObservable));
            
            var selectActionViewModel = Mvx.IoCProvider.IoCConstruct<SmartHomeAddActionSelectPropertiesViewModel>();
            var actionObservable = SmartHomeObservableFactory.GetActionObservable(smartDeviceViewModel.SmartDevice);
            // Uses the default addingNew of true, so the property dialog lists all visible
            // parameters with the Add caption.
            selectActionViewModel.Initialize(actionObservable);

            
            var result = await _navigationService.Navigate<SmartDeviceViewModel, SmartHomeActionObservable>(selectActionViewModel, smartDeviceViewModel);
            // Closes with the child's result, so the caller receives the action built in the
            // property dialog.
            if (result != null)
            {
                await Task.Delay(50);
                await CloseCommand(result);
            }
            else
            {
                // A cancelled property dialog leaves this list open for another choice.
                RemovedItem = true;
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _parentModel = null;
            if (viewFinishing)
                Clear();
            base.ViewDestroy(viewFinishing);
        }

        private void InitializeCollection()
        {
            // Disposes any existing device view models before the list is refilled.
            Clear();
            foreach (var item in _context.ObservableDevice.SmartDevices)
            {
                var viewModel = SmartHomeObservableFactory
                    .GetViewModelFromObservableDevice(item as SmartDeviceObservable);
                // Devices with no parameters and no advanced options are left out, since they
                // offer nothing to set.
                if (viewModel.ParametersGroup.Items.Count + viewModel.AdvancedOptionsGroup.Items.Count > 0)
                {
                    SmartDeviceViewModels.Add(viewModel);
                }
            }

            RaisePropertyChanged(() => SmartDeviceViewModels);
        }

        public override void Prepare(ISmartHomeActionsHolder value)
        {
            _parentModel = value;
        }

        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
            if ((viewModel is SmartDeviceViewModel smartDeviceViewModel))
            {
                int index = SmartDeviceViewModels.IndexOf(smartDeviceViewModel);
                SetContentCommand(index);
            }
        }
    }
}
