using System;
using System.Linq;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;

namespace Application.Core.MvvmApp.Utils
{
    /// <summary>
    /// Checks the fields of all pages before the configuration is written or saved. The first
    /// field that fails and its view model are kept so the window can bring them into view.
    /// </summary>
    public static class ValidatorAssistant
    {
        /// <summary>
        /// Raised after a validation found wrong fields.
        /// </summary>
        public static event Action ValidationFailed;

        /// <summary>
        /// Set by the window: tells whether focus moved to the menu item that writes or saves,
        /// given the data context of the newly focused element.
        /// </summary>
        public static Func<object, bool> FocusedOnSavingItem;

        /// <summary>
        /// Skips the next notice about a restored value.
        /// </summary>
        public static bool SkipNextErrorInfo { get; set; }

        /// <summary>
        /// The restore notice held back while the saving item was focused.
        /// </summary>
        public static Action LastSkippedAction { get; set; }

        public static object FirstWrongField { get; private set; }

        public static object FirstWrongModel { get; private set; }

        public static void AddIfWrong(ValidateMessage message, ListItemModel field, string groupName, BaseViewModel viewModel)
        {
            message.AddIfWrong(field, groupName, viewModel);
        }

        public static bool FieldValidates(ListItemModel field)
        {
            return field == null || field.FieldValidates();
        }

        public static bool AllFieldsValidates(params ListItemModel[] fields)
        {
            return fields.All(FieldValidates);
        }

        /// <summary>
        /// Asks every page for its wrong fields. When there are any, lists them in an alert,
        /// remembers the first one and returns false.
        /// </summary>
        public static bool ValidateFields(BaseViewModel sender, IMvxMessenger messenger, IMvxNavigationService navigationService)
        {
            var message = new ValidateMessage(sender);
            messenger.Publish(message);

            if (message.WrongFields.Count == 0)
            {
                FirstWrongField = null;
                FirstWrongModel = null;
                return true;
            }

            var first = message.WrongFields[0];
            FirstWrongField = first.Field;
            FirstWrongModel = first.ViewModel;

            var lines = message.WrongFields.Select(wrong => $"{wrong.GroupName} -> {wrong.Field.Text}");
            var info = Resource.TextBoxValidationError + "\n\n" + string.Join("\n", lines);
            _ = DialogAssistant.ShowInfoDialog(navigationService, null, info, Resource.Error, null, false);

            ValidationFailed?.Invoke();
            return false;
        }
    }
}
