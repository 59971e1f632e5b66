using MvvmCross;
using MvvmCross.Base;
using System;
using System.Threading.Tasks;
using Application.Core.Resources;
using System.Linq;
using Application.Core.MvvmApp.Models.ListModels;

namespace VALNOTEC.Config.Two.Core.Utils
{
    public static class WindowHelper
    {
        public static bool FirmwareUpdating { get; set; } = false;
        public static bool ControlPanelOpened { get; set; } = false;
        public static bool EventsHistoryOpened { get; set; } = false;
        public static bool InStartView { get; set; } = false;
        public static string CurrentConfigName { get; set; } = Resource.New2;

        /// <summary>
        /// Returns before the action runs. A null action does nothing.
        /// </summary>
        public static void ExecuteOnGuiThread(Action action)
        {
            var mainThreadDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
            mainThreadDispatcher.ExecuteOnMainThreadAsync(() => action?.Invoke());
        }

        /// <summary>
        /// Blocks the caller, polling func on a pool thread every miliseconds. There is no timeout,
        /// and calling this from the GUI thread blocks that thread.
        /// </summary>
        public static void WaitUntil(Func<bool> func, int miliseconds)
        {
            Task.Run(async () =>
            {
                while (func() == false)
                {
                    await Task.Delay(miliseconds);
                }
            }).Wait();
        }

        public static class Expander
        {
            /// <summary>
            /// Walks up from sender. Each expander ancestor shows Selected when any direct combo
            /// box matches. Without combo boxes, it shows Selected when a sub-expander already
            /// shows info.
            /// </summary>
            public static void UpdateParentExtraInfo(ListItemModel sender, Func<ComboBoxListItemModel, bool> extraInfoMatching)
            {
                if (sender != null)
                {
                    if (sender.Parent is GroupExpanderListItemModel parent)
                    {
                        var comboBoxes = parent.Items.OfType<ComboBoxListItemModel>();
                        var subGroupExpanders = parent.Items.OfType<GroupExpanderListItemModel>();

                        if (comboBoxes.Any())
                        {
                            parent.ExtraInfoRight = comboBoxes.Any(cb => extraInfoMatching(cb)) ? Resource.Selected : string.Empty;
                        }
                        else if (subGroupExpanders.Any())
                        {
                            parent.ExtraInfoRight = subGroupExpanders.Any(ge => !string.IsNullOrEmpty(ge.ExtraInfoRight)) ? Resource.Selected : string.Empty;
                        }

                        if (parent.Parent is GroupExpanderListItemModel)
                        {
                            UpdateParentExtraInfo(parent, extraInfoMatching);
                        }
                    }
                    else if (sender is GroupExpanderListItemModel self)
                    {
                        // Reached when sender's parent is not an expander. A top-level expander
                        // recomputes from its sub-expanders.
                        self.ExtraInfoRight = self.Items.OfType<GroupExpanderListItemModel>().Any(ge => !string.IsNullOrEmpty(ge.ExtraInfoRight))
                            ? Resource.Selected : string.Empty;
                    }
                }
            }
        }
    }
}
