using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Services;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.Factories;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.ViewModels
{
    [Collection("Mvx")]
    public class SettingsPagesTests
    {
        [Fact]
        public void AControlPanelSettingEditedOnItsPageIsWrittenIntoTheConfiguration()
        {
            var page = Open<ControlPanelSettingsViewModel>(DeviceType.CPX230NWB);
            var pin = (TextListItemModel)Row(page, Resource.SimCardPinTemplate.Replace("{0}", "1"));

            pin.Value = "4321";
            page.UpdateContext(Context.CurrentContext);

            Assert.Equal("4321", Param<CpxSim1CardPin>().Value);
        }

        [Fact]
        public void ATransmitterServiceCodeIsWrittenOnlyWhenItKeepsTheCodeRule()
        {
            var page = Open<TransmitterSettingsViewModel>(DeviceType.EPX400);
            var serviceCode = (TextListItemModel)Row(page, Resource.ServiceCode);

            serviceCode.Value = "246813";
            page.UpdateContext(Context.CurrentContext);
            Assert.Equal("246813", Param<TransmitterServiceCode>().Value);

            serviceCode.Value = "24a8";
            page.UpdateContext(Context.CurrentContext);
            Assert.Equal("246813", Param<TransmitterServiceCode>().Value);
        }

        private static IDataContext Context => Mvx.IoCProvider.Resolve<IDataContext>();

        private static T Param<T>()
            where T : Param
        {
            return Mvx.IoCProvider.Resolve<IMemoryMapService>().GetParam<T>(Context.CurrentContext.Config);
        }

        /// <summary>
        /// Creates the model's new configuration; while it is prepared the left menu is built as
        /// MainViewModel builds it, and its pages then load the configuration. Gives the page of
        /// type T.
        /// </summary>
        private static T Open<T>(DeviceType type)
        {
            new DesktopStart(ConnectionType.OsmServer);
            var configurationService = Mvx.IoCProvider.Resolve<IConfigurationService>();
            ICollection<MenuItemBaseModel> menu = null;
            var token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<PrepareApplicationToNewConfigurationMessage>(m =>
            {
                menu = Context.CurrentContext.GetLeftMenuItems();
                configurationService.DonePreparations += 1;
            }, MvxReference.Strong);

            var newConfiguration = Mvx.IoCProvider.IoCConstruct<NewConfigurationViewModel>();
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Concat(newConfiguration.Transmitters).Single(d => d.Type == type));
            token.Dispose();

            Assert.Equal(type, Context.CurrentContext.Type);
            return menu.Select(m => m.Content).OfType<T>().Single();
        }

        /// <summary>
        /// The row of the given text among the groups the page shows.
        /// </summary>
        private static ListItemModel Row(object page, string text)
        {
            var groups = page.GetType().GetProperties().Where(p => typeof(ListItemModel).IsAssignableFrom(p.PropertyType))
                .Select(p => (ListItemModel)p.GetValue(page)).Where(g => g != null);
            return All(groups).First(i => i.Text == text);
        }

        private static IEnumerable<ListItemModel> All(IEnumerable<ListItemModel> items)
        {
            foreach (var item in items)
            {
                yield return item;
                var children = (item.Items ?? new List<ListItemModel>()).Concat((item as GroupListItemModel)?.SubGroups ?? new List<ListItemModel>());
                foreach (var child in All(children))
                {
                    yield return child;
                }
            }
        }
    }
}
