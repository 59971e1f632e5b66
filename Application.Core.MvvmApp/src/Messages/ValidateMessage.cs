using System.Collections.Generic;
using MvvmCross.Plugin.Messenger;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;

namespace Application.Core.MvvmApp.Messages
{
    /// <summary>
    /// Asks every page to report its fields that fail their rule. The subscribers fill
    /// WrongFields while the message is published.
    /// </summary>
    public class ValidateMessage : MvxMessage
    {
        public List<WrongFieldModel> WrongFields { get; } = new List<WrongFieldModel>();

        public ValidateMessage(object sender) : base(sender)
        {
        }

        /// <summary>
        /// Records the field when it fails its rule. A null field is ignored.
        /// </summary>
        public void AddIfWrong(ListItemModel field, string groupName, BaseViewModel viewModel)
        {
            if (field == null || field.FieldValidates())
            {
                return;
            }

            WrongFields.Add(new WrongFieldModel
            {
                Field = field,
                GroupName = groupName,
                ViewModel = viewModel
            });
        }
    }
}
