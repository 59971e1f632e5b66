/*
 * Checks that ValidatorAssistant.ValidateFields refuses a save while a shown page holds a field
 * that breaks its rule. On refusal it records the first wrong field and page, raises the static
 * ValidationFailed event and shows one error dialog naming every wrong field by its path. The
 * container is the same as in the other Mvx tests, with ShownViews added as the view presenter so
 * opened dialogs are recorded instead of displayed. An Ethernet page is built and its server rows
 * filled. The test then changes the port values and IsShown to cover four cases in turn: passing,
 * failing, hidden page, and fixed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using VALNOTEC.Config.Two.Core.Services;
using VALNOTEC.Config.Two.Core.ViewModels;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.MvvmApp
{
    [Collection("Mvx")]
    public class ValidatorAssistantTests
    {
        /// <summary>
        /// Holds the view models the navigation service has shown and not yet closed.
        /// </summary>
        private readonly ShownViews _shownViews = new ShownViews();
        private readonly IMvxMessenger _messenger;
        private readonly IMvxNavigationService _navigationService;

        public ValidatorAssistantTests()
        {
            var ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxNavigationCache>(new MvxNavigationCache());
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            ioc.LazyConstructAndRegisterSingleton<IMvxNavigationService, NavigationService>();
            // Navigation presents through this recorder, so the error dialog can be found in
            // Shown.
            ioc.RegisterSingleton<IMvxViewPresenter>(_shownViews);
            _messenger = ioc.Resolve<IMvxMessenger>();
            _navigationService = ioc.Resolve<IMvxNavigationService>();
        }

        [Fact]
        public void SavingIsRefusedWhileAFieldOfAnOpenPageBreaksItsRule()
        {
            var memoryMapService = new MemoryMapService(new BinarySerializeService(), new CryptographyService(), new CrcService());
            var page = new EthernetViewModel(memoryMapService, new DataContext()) { IsShown = true };
            // Row 0 of a server group holds the address and row 1 the port, as the error paths
            // checked below show.
            var primaryServer = page.ServersGroup.Items[0].Items.Cast<TextListItemModel>().ToList();
            var backupServer = page.ServersGroup.Items[1].Items.Cast<TextListItemModel>().ToList();
            ((CheckableListItemModel)page.ServersGroup.Items[1]).Checked = true;
            primaryServer[0].Value = "server.example.com";
            primaryServer[1].Value = "5000";
            backupServer[1].Value = "5001";
            var sender = Mvx.IoCProvider.IoCConstruct<InfoDialogViewModel>();
            var failures = 0;
            // The handler is detached in finally because the event is static and would otherwise
            // stay attached for later tests.
            void CountFailure() => failures++;
            ValidatorAssistant.ValidationFailed += CountFailure;

            try
            {
                // With valid values the save passes, no wrong field is recorded and no dialog is
                // shown.
                Assert.True(ValidatorAssistant.ValidateFields(sender, _messenger, _navigationService));
                Assert.Null(ValidatorAssistant.FirstWrongField);
                Assert.Empty(_shownViews.Shown);

                // Both ports now break the rule. FirstWrongField points at the primary one, and
                // the message lists both paths.
                primaryServer[1].Value = "70000";
                backupServer[1].Value = "0";
                Assert.False(ValidatorAssistant.ValidateFields(sender, _messenger, _navigationService));
                Assert.Same(primaryServer[1], ValidatorAssistant.FirstWrongField);
                Assert.Same(page, ValidatorAssistant.FirstWrongModel);
                Assert.False(primaryServer[1].IsValid);
                Assert.Equal(1, failures);
                // Exactly one view was shown, and it must be the error dialog.
                var error = Assert.IsType<InfoDialogViewModel>(Assert.Single(_shownViews.Shown));
                Assert.Equal(Resource.Error, error.Title);
                Assert.True(error.IsAlert);
                // Each path is built as page, group and row names joined by " -> ".
                Assert.Contains($"{Resource.Ethernet} -> {Resource.PrimaryServer} -> {Resource.Port}", error.InfoMessage);
                Assert.Contains($"{Resource.Ethernet} -> {Resource.BackupServer} -> {Resource.Port}", error.InfoMessage);

                // Once the page is hidden its fields are not checked, so the save passes and
                // FirstWrongModel goes back to null.
                page.IsShown = false;
                Assert.True(ValidatorAssistant.ValidateFields(sender, _messenger, _navigationService));
                Assert.Null(ValidatorAssistant.FirstWrongModel);

                page.IsShown = true;
                primaryServer[1].Value = "443";
                backupServer[1].Value = "8443";
                Assert.True(ValidatorAssistant.ValidateFields(sender, _messenger, _navigationService));
                // The count is still 1, so a passing validation does not raise ValidationFailed.
                Assert.Equal(1, failures);
                // Keeps the page object reachable until every check above has run.
                GC.KeepAlive(page);
            }
            finally
            {
                ValidatorAssistant.ValidationFailed -= CountFailure;
            }
        }

        /// <summary>
        /// Records the view models the navigation service shows.
        /// </summary>
        private class ShownViews : IMvxViewPresenter
        {
            public List<IMvxViewModel> Shown { get; } = new List<IMvxViewModel>();

            public Task<bool> Show(MvxViewModelRequest request)
            {
                // The cast assumes each request carries an instance; any other request type throws
                // InvalidCastException.
                Shown.Add(((MvxViewModelInstanceRequest)request).ViewModelInstance);
                return Task.FromResult(true);
            }

            public Task<bool> Close(IMvxViewModel viewModel)
            {
                // Returns false when the view model was not recorded as shown.
                return Task.FromResult(Shown.Remove(viewModel));
            }
        }
    }
}
