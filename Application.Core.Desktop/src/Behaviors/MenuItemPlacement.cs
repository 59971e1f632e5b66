using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Application.Core.Desktop.Utils;

namespace Application.Core.Desktop.Behaviors
{
    /// <summary>
    /// The PlacementMode value is not read here. Setting it on a MenuItem makes the item receive a
    /// Return key 500 ms after it loads.
    /// </summary>
    public class MenuItemPlacement : DependencyObject
    {
        public static readonly DependencyProperty MenuPlacementProperty = DependencyProperty.RegisterAttached("MenuPlacement", typeof(PlacementMode), typeof(MenuItemPlacement),
            new FrameworkPropertyMetadata(PlacementMode.Bottom, OnMenuPlacementChanged));

        /// <summary>
        /// Static: holds the last menu item the property was set on. The delayed key goes to the
        /// item that loaded.
        /// </summary>
        private static MenuItem _menuItem;

        public static PlacementMode GetMenuPlacement(DependencyObject obj)
        {
            return (PlacementMode)obj.GetValue(MenuPlacementProperty);
        }

        public static void SetMenuPlacement(DependencyObject obj, PlacementMode value)
        {
            obj.SetValue(MenuPlacementProperty, value);
        }

        private static void OnMenuPlacementChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is MenuItem menuItem)
            {
                _menuItem = menuItem;
                // An item that is already loaded runs the handler at once instead of waiting for
                // Loaded.
                if (menuItem.IsLoaded)
                    MenuItem_Loaded(_menuItem, null);
                else
                    menuItem.Loaded += MenuItem_Loaded;
            }
        }

        private static void MenuItem_Loaded(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)sender;
            var window = Window.GetWindow(menuItem);
            Task.Run(() =>
            {
                System.Threading.Thread.Sleep(500);
                // Nothing is sent if the application is not active when the 500 ms wait ends.
                if (MainWindowHelper.IsApplicationActive)
                {
                    menuItem.Dispatcher.Invoke(() =>
                    {
                        // Uses the item's own presentation source when no keyboard source is
                        // active.
                        var presentationSource = Keyboard.PrimaryDevice.ActiveSource ?? PresentationSource.FromDependencyObject(menuItem);
                        var clickKey = new KeyEventArgs(Keyboard.PrimaryDevice, presentationSource, 0, Key.Return)
                            { RoutedEvent = UIElement.KeyDownEvent, Source = menuItem };

                        menuItem.RaiseEvent(clickKey);
                    });
                }
            });
        }
    }
}
