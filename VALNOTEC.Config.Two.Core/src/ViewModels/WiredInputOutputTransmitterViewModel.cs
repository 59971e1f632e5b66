using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Outputs;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using MvvmCross;
using MvvmCross.IoC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class WiredInputOutputTransmitterViewModel : BaseViewModel, ISearchViewModel,
        IContextUpdater, IOrderedViewModel<uint>, IGroupedModel
    {
        private WiredOutputTransmitterViewModel _wiredOutputViewModel;
        public WiredOutputTransmitterViewModel WiredOutputViewModel
        {
            get => _wiredOutputViewModel;
            set => SetProperty(ref _wiredOutputViewModel, value);
        }

        private WiredInputTransmitterViewModel _wiredInputViewModel;
        public WiredInputTransmitterViewModel WiredInputViewModel
        {
            get => _wiredInputViewModel;
            set => SetProperty(ref _wiredInputViewModel, value);
        }

        public event System.Action Reorder;
        public event System.Action<short> ArmingPartitionChanged;
        public event System.Action<WiredInputOutputTransmitterViewModel> RoleChanged;

        private bool _lineRoleIsOutput;
        private GroupListItemModel _generalOptionsGroup = new GroupListItemModel { Text = Resource.Line };
        private ModelGroup _group = new ModelGroup { GroupId = (long)GroupType.InputOutput, GroupTitle = Functions.EnumDescriptionToString(GroupType.InputOutput) };
        private readonly ComboBoxListItemModel _currentLineRole = new ComboBoxListItemModel
        {
            Text = Resource.Role,
            ComboBoxItems = new List<object>
            {
                Resource.Input,
                Resource.Output
            }
        };
        private readonly ComboBoxListItemModel _currentLineNumber = new ComboBoxListItemModel
        {
            Text = Resource.OrderNumber,
            Info = Resource.IsEqualToInputNumber
        };
        private bool _initializing;
        private readonly IDataContext _context;

        public uint OrderKey => !LineRoleIsOutput
            ? _wiredInputViewModel.OrderKey
            : _wiredOutputViewModel.OrderKey;

        public int Id => !LineRoleIsOutput
            ? _wiredInputViewModel.Input.Id
            : _wiredOutputViewModel.Output.Id;

        public bool LineRoleIsOutput
        {
            get => _lineRoleIsOutput;
            set
            {
                // SetRole runs before the backing field changes and on every assignment, even an
                // unchanged one, so outside Initialize assign only a role that differs from the
                // current one, as OnRoleChange does.
                SetRole(value);
                SetProperty(ref _lineRoleIsOutput, value);
            }
        }

        public GroupListItemModel GeneralOptionsGroup
        {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value);
        }

        public override string Title => FormatTitle();

        public ModelGroup Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }

        public WiredInputOutputTransmitterViewModel(IDataContext context)
        {
            _context = context;
            GeneralOptionsGroup.Items = new List<ListItemModel>
            {
                _currentLineRole,
                _currentLineNumber
            };
            _currentLineRole.ChangeStateAction += OnRoleChange;
        }

        private async void OnRoleChange()
        {
            // Initialize sets SelectedItem on the role combo box; this guard keeps that from being
            // handled as a user change.
            if (_initializing)
                return;

            // Index 0 is Input and 1 is Output, matching the order of ComboBoxItems.
            bool newRoleIsOutput = _currentLineRole.SelectedIndex > 0;

            if(newRoleIsOutput != _lineRoleIsOutput)
            {
                var partitionArmingInput = _context.TransmitterObservableDevice.Partitions.OfType<PartitionTransmitterObservable>()
                    .Where(p => p.ArmingInput?.Id == WiredInputViewModel.Input.Id)
                    .FirstOrDefault();

                if(partitionArmingInput != null)
                {
                    var confirmationModel = DialogAssistant.AskUser(DialogType.DisconnectInputAssociatedToPartition, partitionArmingInput.DisplayName);
                    var dialogResult = await _navigationService.Navigate<DialogResult>(confirmationModel);

                    // On refusal the combo box goes back to Input, with the handler detached so
                    // the reset does not re-enter this method.
                    if (dialogResult == DialogResult.Bad)
                    {
                        _currentLineRole.ChangeStateAction -= OnRoleChange;
                        _currentLineRole.SelectedItem = _currentLineRole.ComboBoxItems[0];
                        _currentLineRole.ChangeStateAction += OnRoleChange;

                        return;
                    }
                }

                // The role is switched first, which moves the line between device collections, so
                // listeners only see the final state.
                LineRoleIsOutput = newRoleIsOutput;
                RoleChanged?.Invoke(this);
                _messenger.Publish(new TransmitterLinesChangedMessage(this) { IsRoleChanged = true });
            }
        }

        /// <summary>
        /// Null input or output is replaced by a default built from id. Both view models are always
        /// created so the role can be switched later.
        /// </summary>
        public void Initialize(short id,
            WiredInputTransmitterObservable observableInput = null,
            WiredOutputTransmitterObservable observableOutput = null,
            bool roleIsOutput = false)
        {
            _initializing = true;

            if (observableInput == null)
                observableInput = GetDefaultInput(id);

            WiredInputViewModel = Mvx.IoCProvider.IoCConstruct<WiredInputTransmitterViewModel>();
            WiredInputViewModel.Initialize(observableInput);

            if (observableOutput == null)
                observableOutput = GetDefaultOutput(id);

            WiredOutputViewModel = Mvx.IoCProvider.IoCConstruct<WiredOutputTransmitterViewModel>();
            WiredOutputViewModel.Initialize(observableOutput);

            // false maps to index 0 (Input), true to index 1 (Output).
            int roleIntValue = roleIsOutput ? 1 : 0;
            _currentLineRole.SelectedItem = _currentLineRole.ComboBoxItems[roleIntValue];
            LineRoleIsOutput = roleIsOutput;

            _initializing = false;
        }

        private WiredInputTransmitterObservable GetDefaultInput(short id)
        {
            var context = _context.CurrentContext;
            var transmitterWiredInput = InputFactory.GetTransmitterWiredInput(id);

            // The default input gets one entry per partition, all unlinked; with 4 partitions the
            // keys are 0 to 3.
            for (short j = 0; j < context.Counts.Partitions; j++)
                transmitterWiredInput.Partitions.Add(j, false);

            return new WiredInputTransmitterObservable(_context.CurrentContext, transmitterWiredInput);
        }

        private WiredOutputTransmitterObservable GetDefaultOutput(short id)
        {
            var transmitterWiredOutput = OutputFactory.GetTransmitterWiredOutput((ushort)id);

            return new WiredOutputTransmitterObservable(_context.CurrentContext, transmitterWiredOutput);
        }

        public void AddToContext()
        {
            if (LineRoleIsOutput)
                _context.ObservableDevice.WiredOutputs.Add(WiredOutputViewModel.Output);
            else
                _context.ObservableDevice.WiredInputs.Add(WiredInputViewModel.Input);
        }

        /// <summary>
        /// While initializing, only the number hint changes; the device collections are left to
        /// AddToContext.
        /// </summary>
        private void SetRole(bool newRoleIsOutput)
        {
            var output = WiredOutputViewModel.Output;
            var input = WiredInputViewModel.Input;

            if (newRoleIsOutput)
            {
                if (!_initializing)
                {
                    // Partition links are cleared while the input is still in WiredInputs, before
                    // it is removed.
                    DisconnectPartitionsFor(input);
                    _context.ObservableDevice.WiredOutputs.Add(output);
                    _context.ObservableDevice.WiredInputs.Remove(input);
                }
                _currentLineNumber.Info = Resource.IsEqualToOutputNumber;
                return;
            }

            if (!_initializing)
            {
                _context.ObservableDevice.WiredInputs.Add(input);
                _context.ObservableDevice.WiredOutputs.Remove(output);
            }
            _currentLineNumber.Info = Resource.IsEqualToInputNumber;
        }

        private void DisconnectPartitionsFor(WiredInputTransmitterObservable inputObservable)
        {
            // ToArray captures the arming partitions before the loop sets ArmingInput to null.
            var partitionsArming = _context.TransmitterObservableDevice.Partitions.OfType<PartitionTransmitterObservable>()
                .Where(p => p.ArmingInput != null)
                .ToArray();

            // Every existing partition key is kept, with its value set to false.
            var falseInputPartitions = inputObservable.Partitions.Select(kv => new KeyValuePair<short, bool>(kv.Key, false))
                .ToDictionary(k => k.Key, v => v.Value);

            inputObservable.Partitions = falseInputPartitions;

            foreach (PartitionTransmitterObservable partition in partitionsArming)
            {
                if (partition.ArmingInput.Id == inputObservable.Id)
                {
                    partition.ArmingInput = null;
                    DisconnectDevicesForPartition(partition.Id);
                    ArmingPartitionChanged?.Invoke(partition.Id);
                }
            }
        }

        /// <summary>
        /// This line's own input is cleared as well, because it is not in WiredInputs while the
        /// role is output.
        /// </summary>
        public void DisconnectDevicesForPartition(short id)
        {
            foreach(IInput wi in _context.ObservableDevice.WiredInputs)
                wi.Partitions[id] = false;

            WiredInputViewModel.Input.Partitions[id] = false;
        }

        private string FormatTitle() => Resource.LineNameTemplate.Replace("{0}", $"{Id + 1}");

        /// <summary>
        /// The combo box holds 1-based numbers. Both input and output Ids are moved, so switching
        /// role keeps the number; choosing 5 sets both Ids to 4.
        /// </summary>
        private void UpdateLineNumber()
        {
            if(_currentLineNumber.ComboBoxItems.Count != 0 && _currentLineNumber.SelectedItemObservable != null)
            {
                int number = Convert.ToInt32(_currentLineNumber.SelectedItemObservable);
                uint oldOrderNumber = OrderKey + 1;

                if (oldOrderNumber != number)
                {
                    WiredOutputViewModel.Output.Id = (ushort)(number - 1);
                    WiredInputViewModel.Input.Id = (short)(number - 1);

                    Reorder?.Invoke();
                    _messenger.Publish(new TransmitterLinesChangedMessage(this)
                    {
                        OldId = (int)oldOrderNumber,
                        NewId = number
                    });
                }
            }
        }

        /// <summary>
        /// Offers the numbers 1 to Counts.WiredInputs that no wired input or output uses, plus this
        /// line's own number. With 4 lines, used Ids {0, 2} and own Id 2, the list is 2, 3, 4.
        /// </summary>
        private void UpdateLineNumberList()
        {
            int size = _context.ObservableDevice.Counts.WiredInputs;
            List<object> result = new List<object>(size);
            IEnumerable<int> devicesId = _context.ObservableDevice.WiredOutputs.Select(wo => (int)wo.Id)
                .Concat(_context.ObservableDevice.WiredInputs.Select(wi => (int)wi.Id));

            for (int i = 0; i < size; i++)
                if (!devicesId.Any(id => id == i) || Id == i)
                    result.Add(i + 1);

            // The handler is detached while the list is replaced. It is reattached before
            // SelectedItem is set, so that assignment reaches UpdateLineNumber with the line's own
            // number. If that number is missing from the list, SelectedItem is null.
            _currentLineNumber.ChangeStateAction -= UpdateLineNumber;
            _currentLineNumber.ComboBoxItems = result;
            _currentLineNumber.ChangeStateAction += UpdateLineNumber;
            _currentLineNumber.SelectedItem = _currentLineNumber.ComboBoxItems.FirstOrDefault(o => Convert.ToInt32(o) == Id + 1);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            UpdateLineNumberList();

            // Only the view model of the active role is updated.
            if(LineRoleIsOutput)
                _wiredOutputViewModel.ViewAppearing();
            else
                _wiredInputViewModel.ViewAppearing();
        }

        public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            if (LineRoleIsOutput)
                _wiredOutputViewModel.Search(sender, message, searchedElementGroup);
            else
                _wiredInputViewModel.Search(sender, message, searchedElementGroup);
        }

        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (LineRoleIsOutput)
                _wiredOutputViewModel.UpdateContext(device, validates);
            else
                _wiredInputViewModel.UpdateContext(device, validates);
        }

        public void ContextDispose()
        {
            if (LineRoleIsOutput)
                _wiredOutputViewModel.ContextDispose();
            else
                _wiredInputViewModel.ContextDispose();
        }
    }
}
