namespace VALNOTEC.Config.Two.Views
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    using Application.Core.MvvmApp.Models;

    using VALNOTEC.Config.Two.Core.Messages;
    using VALNOTEC.Config.Two.Core.ViewModels;
    using VALNOTEC.Config.Two.Desktop.Utils;

    using MvvmCross;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.Platforms.Wpf.Views;
    using Resource = Application.Core.Resources.Resource;

    #endregion

    /// <summary>
    /// Interaction logic for SummaryView.xaml
    /// </summary>
    public partial class SummaryView : MvxWpfView
    {
        /// <summary>
        /// The themes.
        /// </summary>
        private ResourceDictionary themes;

        /// <summary>
        /// Maximum value for zones
        /// </summary>
        private int _zonesMax;

        /// <summary>
        /// Context
        /// </summary>
        private SummaryViewModel _context;

        /// <summary>
        /// Message bus
        /// </summary>
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryView"/> class.
        /// </summary>
        public SummaryView()
        {
            InitializeComponent();
            this._messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // A theme change rebuilds every bar, because step colours are copied out of the theme
            // brushes as bytes and do not follow later brush changes.
            this._messenger.Subscribe<ThemeChangedMessage>(this.SummaryViewModel_ThemeChanged, MvxReference.Strong);
            this.Loaded += this.SummaryView_Loaded;
        }

        private void SummaryViewModel_ThemeChanged(ThemeChangedMessage obj)
        {
            // Reuses the Loaded handler, which never reads its arguments, so null is passed.
            this.SummaryView_Loaded(this, null);
        }

        /// <summary>
        /// When View is loaded, add data and bind controls
        /// </summary>
        private void SummaryView_Loaded(object sender, RoutedEventArgs e)
        {
            // The theme dictionary is found once and cached. Every colour lookup below indexes it
            // and fails if none was found.
            if (this.themes == null)
            {
                this.LoadThemes();
            }

            object dataContext = this.totalProgressBar.DataContext;
            // The bar's DataContext must be a SummaryViewModel; otherwise _context is null and the
            // next line throws.
            this._context = dataContext as SummaryViewModel;

            // Cached for SingleBarStepsFromData, which pads the zone-bearing bars out to the zone
            // total.
            this._zonesMax = this._context.ZonesMax;

            // Total controller bar ------------------------
            var totalSteps = new List<ValueBarStep>();

            // Steps stack in this order. The siren step exists only when wireless sirens with
            // zones are supported, and leaving it out moves the later indices down by one.
            this.AddValueBarStep(totalSteps, this._context.DetectorsCurrent, "DetectorLabel");
            this.AddValueBarStep(totalSteps, this._context.KeypadsCurrent, "KeypadLabel");
            this.AddValueBarStep(totalSteps, this._context.DetectorsPircamCurrent, "PircamLabel");
            if (this._context.DeviceProperties.Support.WirelessSirenWithZones)
            {
                this.AddValueBarStep(totalSteps, this._context.SirensCurrent, "SirenLabel");
            }

            this.AddValueBarStep(totalSteps, this._context.WiredInputsCurrent, "WiredInputLabel");
            // Free zones are drawn in the background colour. For example, ZonesMax 64 and
            // ZonesCurrent 20 give 44. The length is negative if current exceeds max.
            this.AddValueBarStep(totalSteps, this._context.ZonesMax - this._context.ZonesCurrent, "SummaryBarBackground");

            this.totalProgressBar.StepItems = totalSteps;


            // Other progress bars ---------------------------
            this.detectorsProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.DetectorsCurrent, this._context.DetectorsMax, "DetectorLabel");
            this.detectorsPircamProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.DetectorsPircamCurrent, this._context.DetectorsPircamMax, "PircamLabel");
            this.keypadsProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.KeypadsCurrent, this._context.KeypadsMax, "KeypadLabel");
            this.sirensWithZonesProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.SirensCurrent, this._context.SirensMax, "SirenLabel");
            this.wiredInputsProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.WiredInputsCurrent, this._context.WiredInputsMax, "WiredInputLabel");

            // These types take no zones, so their bars have only the used and free steps.
            this.sirensProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.SirensCurrent, this._context.SirensMax, "SirenLabel", false);
            this.pelvivioKeysProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.SmartTagsCurrent, this._context.SmartTagsMax, "PelvivioKeyLabel", false);
            this.remoteControllersProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.RemotesCurrent, this._context.RemotesMax, "RemoteLabel", false);
            this.usersProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.UsersCurrent, this._context.UsersMax, "UserLabel", false);
            this.smartDevicesProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.SmartDevicesCurrent, this._context.SmartDevicesMax, "SmartDeviceLabel", false);
            this.wiredOutputsProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.WiredOutputsCurrent, this._context.WiredOutputsMax, "WiredOutputLabel", false);
            this.partitionsProgressBar.StepItems =
                this.SingleBarStepsFromData(this._context.PartitionsCurrent, this._context.PartitionsMax, "PartitionLabel", false);
        }

        private void AddValueBarStep(List<ValueBarStep> list, 
            int length, string color)
        {
            // Index follows list position, so indices stay consecutive whichever steps were
            // skipped. The key must name a SolidColorBrush, or Color is read from null.
            list.Add(new ValueBarStep() { Index = list.Count, Length = length, ColorData = ThemeEditorHelper.ToArgb((this.themes[color] as SolidColorBrush).Color) });
        }

        /// <summary>
        /// Gets two steps for bar where first is data and second is max length
        /// </summary>
        private ValueBarStep[] SingleBarStepsFromData(
            int dataCurrent, int dataMax, string dataColor, bool isZones = true)
        {
            // For example, current 5 and max 32 give steps of 5 and 27.
            var steps = new List<ValueBarStep>
                            {
                                new ValueBarStep
                                    {
                                        Index = 0,
                                        Length = dataCurrent,
                                        ColorData = ThemeEditorHelper.ToArgb((this.themes[dataColor] as SolidColorBrush).Color)
                                    },
                                new ValueBarStep
                                    {
                                        Index = 1,
                                        Length = dataMax - dataCurrent,
                                        ColorData = ThemeEditorHelper.ToArgb((this.themes["SummaryBarBackground"] as SolidColorBrush).Color)
                                    }
                            };

            // Pads with an all-zero colour up to the zone total. For example, zones 64 and max 32
            // add 32, so every zone bar sums to the same length.
            if (isZones)
            {
                steps.Add(new ValueBarStep
                {
                    Index = 4,
                    Length = this._zonesMax - dataMax,
                    ColorData = new byte[4]
                });
            }

            return steps.ToArray();
        }

        #region ThemeHandling

        /// <summary>
        /// Load themes
        /// </summary>
        private void LoadThemes()
        {
            // Only dictionaries with a Source are matched by path. SingleOrDefault gives null when
            // none matches and throws when several do.
            this.themes = Application.Current.Resources.MergedDictionaries.Where(
                    rd => (rd.Source != null)).SingleOrDefault(
                    rd =>
                    System.Text.RegularExpressions.Regex.Match(
                        rd.Source.OriginalString, @"(\/Application.Core.Desktop;component\/Themes\/)((Theme))").Success);
        }

        #endregion //ThemeHandling
    }
}
