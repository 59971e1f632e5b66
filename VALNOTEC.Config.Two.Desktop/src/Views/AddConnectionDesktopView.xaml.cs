namespace VALNOTEC.Config.Two.Views
{
    #region Usings

    using System;
    using System.Windows;
    using System.Windows.Controls;

    using VALNOTEC.Config.Two.Desktop.Models;
    using VALNOTEC.Config.Two.Desktop.ViewModels;

    using VALNOTEC.Config.Two.Core.Attributes;
    using VALNOTEC.Config.Two.Core.Utils;

    using MvvmCross.Platforms.Wpf.Views;

    using Application.Core.Desktop.Behaviors;
    using Application.Core.Resources;

    #endregion

    /// <summary>
    /// Interaction logic for AddConnectionDesktopView.xaml
    /// </summary>
    [Dialog]
    public partial class AddConnectionDesktopView : MvxWpfView
    {
        /// <summary>
        /// The right port panel.
        /// </summary>
        private ContentControl _portRightPanel;

        /// <summary>
        /// Built in code and placed into the port row's right panel only while the selected port is
        /// unpaired.
        /// </summary>
        private readonly Button _portPairButton;

        /// <summary>
        /// The information port right panel.
        /// </summary>
        private ContentControl _informationPortRightPanel;

        private readonly Button _informationPortPairButton;

        /// <summary>
        /// Null until the view model is set; the handlers below assume it is set.
        /// </summary>
        private AddConnectionDesktopViewModel addConnectionDesktopViewModel => ViewModel as AddConnectionDesktopViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddConnectionDesktopView"/> class.
        /// </summary>
        public AddConnectionDesktopView()
        {
            this.InitializeComponent();

            // FindResource throws if ButtonFlat is absent, and a resource that is not a Style
            // leaves Style null.
            this._portPairButton = new Button { Content = Resource.Pair, Style = Application.Current.FindResource("ButtonFlat") as Style, Margin = new Thickness(5, 0, 0, 0) };
            this._portPairButton.Click += (object e, RoutedEventArgs args) =>
                                     {
                                         // SelectedItem is cast directly, so anything other than a
                                         // SystemPort or null throws here.
                                         this.addConnectionDesktopViewModel.Pair((SystemPort)this.addConnectionDesktopViewModel.Ports.SelectedItem);
                                     };

            this._informationPortPairButton = new Button
            {
                Content = Resource.Pair,
                Style = Application.Current.FindResource("ButtonFlat") as Style,
                Margin = new Thickness(5, 0, 0, 0)
            };

            this._informationPortPairButton.Click += (object e, RoutedEventArgs args) =>
                                              {
                                                  this.addConnectionDesktopViewModel.Pair((SystemPort)this.addConnectionDesktopViewModel.InformationPorts.SelectedItem);
                                              };

            // Item containers are looked up on Loaded, once the list has generated them.
            this.Loaded += this.ApplicationSettingsView_Loaded;
        }

        /// <summary>
        /// Applications the settings view loaded.
        /// </summary>
        private void ApplicationSettingsView_Loaded(object sender, RoutedEventArgs e)
        {
            // used for pair button showing etc.
            this.addConnectionDesktopViewModel.Ports.ChangeStateAction += () =>
                {
                    var port = this.addConnectionDesktopViewModel.Ports.SelectedItem as SystemPort;
                    // A port counts as unpaired when it has no Name. With no selection the button
                    // is removed.
                    var isNotPaired = port != null && string.IsNullOrEmpty(port.Name);

                    WindowHelper.ExecuteOnGuiThread(() =>
                        {
                            // Only the panel named RightContentElement receives the button. Until
                            // the search below has run the panel is null and nothing changes.
                            if (this._portRightPanel != null &&
                                string.Equals(this._portRightPanel.Name, "RightContentElement", StringComparison.Ordinal))
                            {
                                this._portRightPanel.Content = isNotPaired ? this._portPairButton : null;
                            }
                        });
                };

            // Both port groups live in PortsList: the container at index 1 holds the ports, and
            // index 2 holds the information ports.
            var portList = this.PortsList.ItemContainerGenerator.ContainerFromIndex(1);
            this._portRightPanel = BehaviorHelper.VisualDownwardSearch<ContentControl>(portList, true);

            // used for pair button showing etc.
            this.addConnectionDesktopViewModel.InformationPorts.ChangeStateAction += () =>
                {
                    var port = this.addConnectionDesktopViewModel.InformationPorts.SelectedItem as SystemPort;
                    var isNotPaired = port != null && string.IsNullOrEmpty(port.Name);

                    WindowHelper.ExecuteOnGuiThread(() =>
                        {
                            if (this._informationPortRightPanel != null &&
                                string.Equals(this._informationPortRightPanel.Name, "RightContentElement", StringComparison.Ordinal))
                            {
                                this._informationPortRightPanel.Content = isNotPaired ? this._informationPortPairButton : null;
                            }
                        });
                };

            var infoPortList = this.PortsList.ItemContainerGenerator.ContainerFromIndex(2);
            this._informationPortRightPanel = BehaviorHelper.VisualDownwardSearch<ContentControl>(infoPortList, true);
        }
    }
}
