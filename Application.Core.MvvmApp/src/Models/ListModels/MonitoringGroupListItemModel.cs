using System.Collections.Generic;
using System.Linq;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A checkable group of monitoring event check boxes and subgroups. After
    /// CreateSubItemsActions, checking the group checks everything below it, and a change below
    /// marks the group checked while any item below is checked. ToggleText counts the checked
    /// events.
    /// </summary>
    public class MonitoringGroupListItemModel : CheckableListItemModel
    {
        private string _toggleText;

        public string ToggleText
        {
            get => _toggleText;
            private set => SetProperty(ref _toggleText, value);
        }

        /// <summary>
        /// Sets the check box without running the change actions.
        /// </summary>
        public void SetCheckedWithNoActions(bool isChecked)
        {
            SetChecked(isChecked);
        }

        /// <summary>
        /// The check boxes of events below this group, subgroups included.
        /// </summary>
        public List<CheckableListItemModel> GetAllCheckBoxes()
        {
            var checkBoxes = Items.OfType<CheckableListItemModel>()
                .Where(item => !(item is MonitoringGroupListItemModel))
                .ToList();

            foreach (var subGroup in Items.OfType<MonitoringGroupListItemModel>())
            {
                checkBoxes.AddRange(subGroup.GetAllCheckBoxes());
            }

            return checkBoxes;
        }

        /// <summary>
        /// All groups below this one, at any depth.
        /// </summary>
        public List<MonitoringGroupListItemModel> GetAllSubGroups()
        {
            var subGroups = new List<MonitoringGroupListItemModel>();

            foreach (var subGroup in Items.OfType<MonitoringGroupListItemModel>())
            {
                subGroups.Add(subGroup);
                subGroups.AddRange(subGroup.GetAllSubGroups());
            }

            return subGroups;
        }

        /// <summary>
        /// Links the check boxes of this tree: once the tree is built, a group passes its state
        /// down and every item reports a change up.
        /// </summary>
        public void CreateSubItemsActions()
        {
            ChangeStateAction += () => ApplyToChildren(Checked);

            foreach (var item in Items.OfType<CheckableListItemModel>())
            {
                item.ChangeStateAction += ChildChanged;

                if (item is MonitoringGroupListItemModel subGroup)
                {
                    subGroup.CreateSubItemsActions();
                }
            }

            UpdateToggleText();
        }

        public void UpdateToggleText()
        {
            var checkBoxes = GetAllCheckBoxes();
            ToggleText = $"{checkBoxes.Count(item => item.Checked)}/{checkBoxes.Count}";
        }

        private void ApplyToChildren(bool isChecked)
        {
            foreach (var item in Items.OfType<CheckableListItemModel>())
            {
                item.Checked = isChecked;

                if (item is MonitoringGroupListItemModel subGroup)
                {
                    subGroup.ApplyToChildren(isChecked);
                }
            }

            UpdateToggleText();
            (Parent as MonitoringGroupListItemModel)?.ChildChanged();
        }

        private void ChildChanged()
        {
            SetCheckedWithNoActions(Items.OfType<CheckableListItemModel>().Any(item => item.Checked));
            UpdateToggleText();
            (Parent as MonitoringGroupListItemModel)?.ChildChanged();
        }
    }
}
