using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media;

namespace Application.Core.Desktop.Behaviors
{
    /// <summary>
    /// Searches of the visual tree and clicks by code.
    /// </summary>
    public static class BehaviorHelper
    {
        /// <summary>
        /// Every element of type T below element, depth first in tree order; element itself too
        /// unless skipSelf. None for a null element.
        /// </summary>
        public static List<T> VisualChildrenSearch<T>(this DependencyObject element, bool skipSelf = true)
            where T : DependencyObject
        {
            var found = new List<T>();
            if (element != null)
            {
                Collect(element, !skipSelf, found);
            }

            return found;
        }

        /// <summary>
        /// The first element of type T that VisualChildrenSearch finds, or null.
        /// </summary>
        public static T VisualDownwardSearch<T>(this DependencyObject element, bool skipSelf = true)
            where T : DependencyObject
        {
            return VisualChildrenSearch<T>(element, skipSelf).FirstOrDefault();
        }

        /// <summary>
        /// Clicks the button as a user would: Click is raised and its command runs.
        /// </summary>
        public static void ActivateButton(Button button)
        {
            (new ButtonAutomationPeer(button).GetPattern(PatternInterface.Invoke) as IInvokeProvider)?.Invoke();
        }

        private static void Collect<T>(DependencyObject element, bool includeElement, List<T> found)
            where T : DependencyObject
        {
            if (includeElement && element is T match)
            {
                found.Add(match);
            }

            if (!(element is Visual) && !(element is System.Windows.Media.Media3D.Visual3D))
            {
                return;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Collect(VisualTreeHelper.GetChild(element, i), true, found);
            }
        }
    }
}
