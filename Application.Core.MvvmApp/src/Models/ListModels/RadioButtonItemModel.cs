using System.Collections.Generic;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A radio button row. Checking it from the view unchecks the rows in OthersRadioButtons.
    /// </summary>
    public class RadioButtonItemModel : CheckableListItemModel
    {
        public List<RadioButtonItemModel> OthersRadioButtons { get; set; } = new List<RadioButtonItemModel>();

        protected override void RaiseStateChanged()
        {
            if (Checked)
            {
                foreach (var other in OthersRadioButtons)
                {
                    if (other != this)
                    {
                        other.Checked = false;
                    }
                }
            }

            base.RaiseStateChanged();
        }
    }
}
