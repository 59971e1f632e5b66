/*
 * Checks that a confirmation dialog opened through the navigation service completes the caller's
 * awaited task with the answer tied to the button that closed it. It also checks that each close
 * publishes a CloseDialogMessage carrying that dialog. The constructor builds a container with a
 * messenger, navigation cache, view model loader and the project's NavigationService. The test
 * then opens four dialogs in turn, closes each by a different route and compares the answers. The
 * "Mvx" collection keeps this class from running in parallel with the other classes that set up
 * the same static container.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using VALNOTEC.Config.Two.Core.Services;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.MvvmApp
{
    [Collection("Mvx")]
    public class ConfirmationDialogTests
    {
        private readonly IMvxMessenger _messenger;
        private readonly IMvxNavigationService _navigationService;

        public ConfirmationDialogTests()
        {
            var ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxNavigationCache>(new MvxNavigationCache());
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            // Constructed on first resolve, so its dependencies come from the three singletons
            // registered just above.
            ioc.LazyConstructAndRegisterSingleton<IMvxNavigationService, NavigationService>();
            _messenger = ioc.Resolve<IMvxMessenger>();
            _navigationService = ioc.Resolve<IMvxNavigationService>();
        }

        [Fact]
        public async Task TheCallerReceivesTheAnswerOfTheButtonThatClosedTheDialog()
        {
            var closeRequests = new List<CloseDialogMessage>();
            // Every close request is kept, and the final count checks that exactly one message was
            // sent per dialog.
            var token = _messenger.Subscribe<CloseDialogMessage>(closeRequests.Add);

            var removal = DialogAssistant.AskUser(DialogType.RemoveItems, 2);
            var removalAnswer = _navigationService.Navigate<DialogResult>(removal);
            // Navigate hands back a pending task, and it stays pending until a button of the
            // dialog is pressed.
            Assert.False(removalAnswer.IsCompleted);
            removal.Action1Command();
            Assert.Equal(DialogResult.Ok, await removalAnswer);
            // Single also proves that exactly one close request has arrived so far, and Same
            // requires the very dialog instance rather than a copy.
            Assert.Same(removal, closeRequests.Single().DialogModel);

            var discard = DialogAssistant.AskUser(DialogType.DiscardCurrentConfiguration);
            var discardAnswer = _navigationService.Navigate<DialogResult>(discard);
            discard.CancelCommand();
            Assert.Equal(DialogResult.Cancel, await discardAnswer);

            var rules = DialogAssistant.AskUser(DialogType.RemoveConnectedSmartRules);
            // This dialog type offers only the first action button.
            Assert.True(rules.HasAction1);
            Assert.False(rules.HasAction2);
            var rulesAnswer = _navigationService.Navigate<DialogResult>(rules);
            // Closing without pressing an action button gives No for this dialog type.
            await rules.CloseCommand();
            Assert.Equal(DialogResult.No, await rulesAnswer);

            // Built directly rather than through DialogAssistant so the action list can be set by
            // hand. Action2 then answers with the second entry, NoOption.
            var question = Mvx.IoCProvider.IoCConstruct<ConfirmationDialogViewModel>();
            question.Actions = new[] { DialogResult.YesOption, DialogResult.NoOption, DialogResult.Cancel };
            var questionAnswer = _navigationService.Navigate<object, DialogResult>(question, null);
            question.Action2Command();
            Assert.Equal(DialogResult.NoOption, await questionAnswer);

            // Four dialogs were closed, so four close requests must have been collected.
            Assert.Equal(4, closeRequests.Count);
            token.Dispose();
        }
    }
}
