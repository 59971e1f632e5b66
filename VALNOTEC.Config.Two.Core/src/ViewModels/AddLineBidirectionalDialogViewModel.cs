using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Models.NewZoneOrDevice;
using Application.Core.DataContext;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Outputs;
using Application.Core.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class AddLineBidirectionalDialogViewModel : BaseDialogViewModel<InputsOutputsDynamicViewModel,
        NewBidirectionalLine>
    {
        private bool _isWiredInput;
        private bool _isWiredOutput;
        private GroupType _currentLineType;
        private GroupListItemModel _generalGroup;
        private readonly ComboBoxListItemModel _currentLineNumber;
        private readonly IDataContext _context;

        public bool IsWiredInput
        {
            get => _isWiredInput;
            set
            {
                SetProperty(ref _isWiredInput, value);
                // Turning a role on clears the other one. Clearing with false returns here, so the
                // two setters do not call each other endlessly.
                if (!value)
                {
                    return;
                }
                IsWiredOutput = false;
                OnRoleSelected(false);
            }
        }

        public bool IsWiredOutput
        {
            get => _isWiredOutput;
            set
            {
                SetProperty(ref _isWiredOutput, value);
                if (!value)
                {
                    return;
                }
                IsWiredInput = false;
                OnRoleSelected(true);
            }
        }

        public GroupType CurrentLineType
        {
            get => _currentLineType;
            set { SetProperty(ref _currentLineType, value); }
        }

        public GroupListItemModel GeneralGroup
        {
            get => _generalGroup;
            set => SetProperty(ref _generalGroup, value);
        }

        public string Info { get; set; }

        public AddLineBidirectionalDialogViewModel(IDataContext context)
        {
            GeneralGroup = new GroupListItemModel();
            _currentLineNumber = new ComboBoxListItemModel()
            {
                Text = Resource.OrderNumber,
                Info = Resource.IsEqualToInputNumber
            };
            _context = context;
            Title = Resource.AddLineIO;
            Info = Resource.Role;
            GeneralGroup.Items = new List<ListItemModel> { _currentLineNumber };
        }


        public void WiredInputSelectedCommand()
        {
            IsWiredInput = true;
        }

        public void WiredOutputSelectedCommand()
        {
            IsWiredOutput = true;
        }

        private void OnRoleSelected(bool isRoleOutput)
        {
            if (isRoleOutput)
            {
                _currentLineNumber.Info = Resource.IsEqualToOutputNumber;
                CurrentLineType = GroupType.WiredOutput;
            }
            else
            {
                _currentLineNumber.Info = Resource.IsEqualToInputNumber;
                CurrentLineType = GroupType.WiredInput;
            }
        }

        private void CreateComboItems()
        {
            // Inputs and outputs share one pool of physical lines, so a number used by either role
            // is not offered. Ids are 0-based and shown numbers 1-based: with 4 lines and Ids 0
            // and 2 in use, the choices are 2 and 4.
            var allOutputs = Enumerable.Range(1, _context.CurrentContext.Counts.WiredInputs);
            var notFree =
                _context.ObservableDevice.WiredOutputs.Select(wo => wo.Id + 1)
                .Concat(_context.ObservableDevice.WiredInputs.Select(wi => wi.Id + 1));
            var freeOutputs = allOutputs.Except(notFree);
            _currentLineNumber.ComboBoxItems = freeOutputs.Cast<object>().ToList();
        }

        public async void AddCommand()
        {
            // Turns the shown 1-based number back into a 0-based line id, e.g. choice 3 becomes 2.
            var selectedItem = (short)(Convert.ToInt32(_currentLineNumber.SelectedItemObservable) - 1);
            NewBidirectionalLine addedItem = null;
            // If neither role is set, addedItem stays null, and closing with null is the same
            // result as cancelling.
            if (_currentLineType == GroupType.WiredInput)
            {
                addedItem = new NewBidirectionalLine { IsRoleOutput = false, LineNumber = selectedItem };
            }

            if (_currentLineType == GroupType.WiredOutput)
            {
                addedItem = new NewBidirectionalLine { IsRoleOutput = true, LineNumber = selectedItem };
            }

            await CloseCommand(addedItem);
        }

        public override Task CloseCommand()
        {
            return CloseCommand(null);
        }

        public override void Prepare(InputsOutputsDynamicViewModel parent)
        {
            CreateComboItems();
            // First() throws when no number is free. The parent opens this dialog only while it
            // has fewer lines than the line count.
            _currentLineNumber.SelectedItem = _currentLineNumber.ComboBoxItems.First();
            // This runs OnRoleSelected, so the line type and hint text start in the input role.
            IsWiredInput = true;
        }
    }
}
