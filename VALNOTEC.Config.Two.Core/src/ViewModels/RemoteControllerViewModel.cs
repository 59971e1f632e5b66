/*
 * Drives the settings screen for one remote controller bound to a RemoteControllerObservable: a
 * user combo and one function combo per button push their edits into the observable through change
 * actions. Initialize must run before the screen is used, because every property reads
 * RemoteController. ViewAppearing rebuilds the user choices, since users can be added, removed or
 * given the controller on the users screen. UpdateContext writes the controller's user and button
 * functions into the panel memory map at its slot and adds the finished controller to the device.
 */
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.RemoteController;
using Application.Core.Factories;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class RemoteControllerViewModel : UserAssignableDeviceViewModel<RemoteControllerObservable>
    {
        /// <summary>
        /// Functions offered for every button, in the panel's order.
        /// </summary>
        private static IList<object> ButtonFunctionItems => new List<object>
        {
            ButtonFunction.Arm,
            ButtonFunction.Disarm,
            ButtonFunction.SilentAlarm,
            ButtonFunction.Alarm
        };

        private readonly IMemoryMapService _memoryMapService;
        private readonly List<ComboBoxListItemModel> _buttons = new List<ComboBoxListItemModel>();

        private GroupListItemModel _buttonsGroup;
        public GroupListItemModel ButtonsGroup
        {
            get => _buttonsGroup;
            set => SetProperty(ref _buttonsGroup, value);
        }

        private RemoteControllerObservable _remoteController;
        public RemoteControllerObservable RemoteController
        {
            get => _remoteController;
            set => SetProperty(ref _remoteController, value);
        }

        protected override RemoteControllerObservable Device
        {
            get => RemoteController;
            set => RemoteController = value;
        }

        public RemoteControllerViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context)
        {
            _memoryMapService = memoryMapService;

            ButtonsGroup = new GroupListItemModel
            {
                Text = Resource.Actions,
                Items = new List<ListItemModel>()
            };
        }

        public override void Initialize(RemoteControllerObservable remoteController)
        {
            // A null controller leaves the view model unchanged.
            if (remoteController == null)
                return;

            base.Initialize(remoteController);
            InitializeButtons();
        }

        /// <summary>
        /// One combo per button of the controller, labelled with the button's number and carrying
        /// its image name.
        /// </summary>
        private void InitializeButtons()
        {
            _buttons.Clear();
            var functions = RemoteController.ButtonFunctions ?? new UniversalValue[0];

            for (var i = 0; i < functions.Length; i++)
            {
                var index = i;
                var button = new ComboBoxListItemModel
                {
                    Id = index,
                    Text = (index + 1).ToString(),
                    ExtraData = RemoteController.ButtonImageNames?.ElementAtOrDefault(index),
                    ComboBoxItems = ButtonFunctionItems
                };
                button.SelectedItem = button.ComboBoxItems.FirstOrDefault(f => ((UniversalValue)f).Value == functions[index]?.Value)
                                      ?? button.ComboBoxItems.First();
                button.ChangeStateAction = () =>
                {
                    if (button.SelectedItemObservable is UniversalValue function)
                    {
                        RemoteController.ButtonFunctions[index] = function;
                    }
                };
                _buttons.Add(button);
            }

            ButtonsGroup.Items = _buttons.Cast<ListItemModel>().ToList();
        }

        public override void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            SearchGroups(sender, message, searchedElementGroup, GeneralOptionsGroup, ButtonsGroup);
        }

        /// <summary>
        /// Non-CPX devices are skipped. The user number and the button functions (one byte per
        /// button, button 0 lowest) are written at the controller's slot.
        /// </summary>
        public override void UpdateContext(IDevice device, bool validates = true)
        {
            if (!(device is ICpxDevice cpxDevice))
                return;

            var slot = (int)RemoteController.Id;

            var userNumber = _memoryMapService.GetParam<CpxRemoteControllerUserNumber>(device.Config, slot);
            userNumber.Value = RemoteController.User?.Id ?? RemoteControllerFactory.NotAssigned;
            _memoryMapService.SetParam(device.Config, userNumber);

            var buttons = _memoryMapService.GetParam<CpxRemoteControllerButtons>(device.Config, slot);
            var functions = RemoteController.ButtonFunctions ?? new UniversalValue[0];
            for (var i = 0; i < functions.Length && i < 4; i++)
            {
                buttons.SetValue(i, (byte)functions[i].Value);
            }
            _memoryMapService.SetParam(device.Config, buttons);

            cpxDevice.RemoteControllers.Add(RemoteControllerFactory.GetRemoteController(RemoteController));
        }
    }
}
