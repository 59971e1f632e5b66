using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using MvvmCross;
using Panel;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    /// <summary>
    /// The program started as the shell starts it, with the simulated panel on its ports.
    /// </summary>
    internal class PanelDesktop
    {
        public PanelDesktop(SimulatedPanel panel)
        {
            Start = new DesktopStart();
            if (panel != null)
            {
                Mvx.IoCProvider.RegisterSingleton<ISerialPortAdapter>(panel);
                Mvx.IoCProvider.RegisterSingleton<IInformationSerialPortAdapter>(panel.InformationPort);
            }

            Start.Start().Wait();
        }

        private PasswordDialogViewModel _answered;

        public DesktopStart Start { get; }

        public static IDataContext Context => Mvx.IoCProvider.Resolve<IDataContext>();

        public T RightMenu<T>()
        {
            return ((MainViewModel)Start.Shown[0]).RightMenuModelsDevice.OfType<MenuItemModel>().Select(m => m.Content).OfType<T>().Single();
        }

        public T LeftMenu<T>()
        {
            return ((MainViewModel)Start.Shown[0]).LeftMenuTabs.Select(m => m.Content).OfType<T>().Single();
        }

        /// <summary>
        /// Waits until a view model of type T is shown and acts on it, as the user would.
        /// </summary>
        public async Task Until<T>(Action<T> act)
            where T : class
        {
            await Until(() => Shown<T>() != null);
            act(Shown<T>());
        }

        /// <summary>
        /// Waits for the next code prompt and answers it with the code (null: the user cancels it);
        /// gives the prompt.
        /// </summary>
        public Task<PasswordDialogViewModel> EnterCode(string code)
        {
            return Answer(code == null ? null : prompt => prompt.Code = code);
        }

        /// <summary>
        /// Waits for the next prompt and fills it with the answer (null: the user cancels it);
        /// gives the prompt.
        /// </summary>
        public async Task<PasswordDialogViewModel> Answer(Action<PasswordDialogViewModel> answer)
        {
            await Until(() => Shown<PasswordDialogViewModel>() != null && Shown<PasswordDialogViewModel>() != _answered);
            _answered = Shown<PasswordDialogViewModel>();
            if (answer == null)
            {
                _answered.CancelCommand();
                return _answered;
            }

            answer(_answered);
            _answered.OkCommand();
            return _answered;
        }

        /// <summary>
        /// Waits until the condition holds, as long as a job of the program may take.
        /// </summary>
        public static async Task Until(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "The program did not get there in time.");
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// The row of the given text among the groups a page shows.
        /// </summary>
        public static ListItemModel Row(object page, string text)
        {
            var groups = page.GetType().GetProperties().Where(p => typeof(ListItemModel).IsAssignableFrom(p.PropertyType))
                .Select(p => (ListItemModel)p.GetValue(page)).Where(g => g != null);
            return All(groups).First(i => i.Text == text);
        }

        private static IEnumerable<ListItemModel> All(IEnumerable<ListItemModel> items)
        {
            return items.SelectMany(i => new[] { i }.Concat(All((i.Items ?? new List<ListItemModel>()).Concat((i as GroupListItemModel)?.SubGroups ?? new List<ListItemModel>()))));
        }

        /// <summary>
        /// Waits for the job, answering each code prompt it shows with the next code; every code
        /// must have been asked for.
        /// </summary>
        public Task<T> WithCodes<T>(Task<T> job, params string[] codes)
        {
            return WithAnswers(job, codes.Select(code => (Action<PasswordDialogViewModel>)(prompt => prompt.Code = code)).ToArray());
        }

        /// <summary>
        /// Waits for the job, answering each prompt it shows with the next answer; every answer
        /// must have been used.
        /// </summary>
        public async Task<T> WithAnswers<T>(Task<T> job, params Action<PasswordDialogViewModel>[] answers)
        {
            foreach (var answer in answers)
            {
                await Answer(answer);
            }

            return await job;
        }

        public T Shown<T>()
            where T : class
        {
            try
            {
                return Start.Shown.ToArray().OfType<T>().LastOrDefault();
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Every parameter of the expected configuration is in the actual one with its value (the
        /// pages add the ones they derive).
        /// </summary>
        public static void Holds(Application.Core.Domain.MemoryMap.Config expected, Application.Core.Domain.MemoryMap.Config actual)
        {
            var part = new Application.Core.Domain.MemoryMap.Config();
            foreach (ParamType type in Enum.GetValues(typeof(ParamType)))
            {
                foreach (var param in expected.GetParams(type).Params)
                {
                    part.Put(Assert.IsAssignableFrom<Param>(actual.Find(type, param.Index)));
                }
            }

            var memoryMapService = Mvx.IoCProvider.Resolve<IMemoryMapService>();
            Assert.Equal(memoryMapService.Serialize(expected), memoryMapService.Serialize(part));
        }

        public static Application.Core.Domain.MemoryMap.Config Blank(DeviceType type)
        {
            var file = DeviceFactory.GetBlankDevice(type, true).Properties.BlankFileName;
            return Mvx.IoCProvider.Resolve<IDeviceService>().DeserializeDevice(type, Mvx.IoCProvider.Resolve<IAssetsService>().GetResourceTextAssets(file)).Config;
        }
    }
}
