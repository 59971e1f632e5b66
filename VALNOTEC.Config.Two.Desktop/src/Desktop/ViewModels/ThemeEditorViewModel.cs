using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Application.Core.Desktop.Models;
using Application.Core.Desktop.Services;
using Application.Core.Domain.Device.CpxDevice.Models;
using Application.Core.Domain.Outputs;
using Application.Core.Factories;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.Messages;
using MvvmCross;
using Application.Core.Services;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.WirelessDevices;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.MvvmApp.Messages;
using Application.Core.Resources;
using Application.Core.Domain.Device;

namespace VALNOTEC.Config.Two.Desktop.ViewModels
{
    /// <summary>
    /// Edits the brushes of the merged theme dictionary. Keys appear under names with
    /// "MaterialDesign" replaced by "Base_", and changes are written back to the same dictionary.
    /// </summary>
    public class ThemeEditorViewModel : BaseDialogViewModel, IThemeEditorViewModel
    {
        private readonly TextListItemModel _textBox;
        private readonly PasswordTextListItemModel _passwordBox;
        private readonly ComboBoxListItemModel _comboBox;
        private readonly CheckableListItemModel _checkBox;
        private readonly SliderListItemModel _slider;
        private readonly LabelListItemModel _label;
        private readonly IDevice DefaultDevice;

        private ObservableCollection<ThemeBrush> _themeBrushes;
        private ResourceDictionary themesResource;
        private ICollection<ListItemModel> _generalOptionsGroup;
        private ObservableCollection<object> _exampleViewModels;
        private readonly IWindowsDialogService _windowsDialogService;
        private readonly IWirelessDeviceService _wirelessDeviceService;
        private readonly string[] xmlFilters;
        private string _filterText;

        public ObservableCollection<ThemeBrush> ThemeBrushes
        {
            get { return _themeBrushes; }
            set { SetProperty(ref _themeBrushes, value); }
        }

        public ObservableCollection<ThemeBrush> FilteredThemeBrushes { get; set; }

        public ICollection<ListItemModel> GeneralOptionsGroup
        {
            get { return _generalOptionsGroup; }
            set { SetProperty(ref _generalOptionsGroup, value); }
        }


        public ObservableCollection<object> ExampleViewModels
        {
            get { return _exampleViewModels; }
            set { SetProperty(ref _exampleViewModels, value); }
        }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                if (value == null)
                    return;

                SetProperty(ref _filterText, value);
                // A null value is ignored, so the previous filter stays. Matching is a
                // case-insensitive substring test on Name. FilteredThemeBrushes is a plain
                // auto-property, so the change is raised by hand.
                FilteredThemeBrushes = new ObservableCollection<ThemeBrush>(_themeBrushes.Where(e => e.Name.ToLower().Contains(value.ToLower())));
                RaisePropertyChanged(() => FilteredThemeBrushes);
            }
        }

        public override string Title => Resource.ThemeEditor;

        public override Task Initialize()
        {
            ThemeBrushes = new ObservableCollection<ThemeBrush>();
            ThemeBrushes.CollectionChanged += (s, e) =>
            {
                RaisePropertyChanged(() => ThemeBrushes);
            };

            WirelessDevice wirelessDevice = _wirelessDeviceService.GetDeviceInstance(17895697U);

            ExampleViewModels = new ObservableCollection<object>()
            {
                new CpxWiredInputObservable(InputFactory.GetCpxWiredInput(6)),
                new CpxWiredOutputObservable(DefaultDevice, OutputFactory.GetCpxWiredOutput(1)),
                new CpxPartitionObservable(PartitionFactory.GetPartition(3)),
                WirelessInputObservableFactory.GetWirelessInputObservable(InputFactory.GetWirelessInput(wirelessDevice)),
            };
            ExampleViewModels.CollectionChanged += (s, e) =>
            {
                RaisePropertyChanged(() => ExampleViewModels);
            };

            LoadBrushes();
            InitializeGroups();
            return base.Initialize();
        }

        private void InitializeGroups()
        {
            GeneralOptionsGroup = new List<ListItemModel>()
            {
                _textBox,
                _passwordBox,
                _comboBox,
                _checkBox,
                _slider,
                _label,
            };
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Brushes are reread from the application resources each time the view appears, so
            // colors reflect what SaveCommand last wrote.
            LoadBrushes();
            // The view starts unfiltered: the filtered list is the same instance as the freshly
            // loaded brush list.
            FilteredThemeBrushes = _themeBrushes;
            RaisePropertyChanged(() => FilteredThemeBrushes);
        }

        public void FromFileCommand()
        {
            var filePath = _windowsDialogService.GetPathToFileOpen(xmlFilters, "xml");

            if(filePath == null)
            {
                return;
            }

            try
            {
                var serilizer = new XmlSerializer(typeof(List<ThemeBrushSerializable>));

                using (var fileStream = File.OpenRead(filePath))
                {
                    // A file whose root is not this list type fails here and ends in the catch
                    // below as a snackbar alert.
                    foreach (var brush in (serilizer.Deserialize(fileStream) as List<ThemeBrushSerializable>).Select(t => 
                    {
                        var themeBrush = new ThemeBrush
                        {
                            Name = t.Name,
                            Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(t.Color))
                        };
                        themeBrush.ColorChanged += OnColorChanged;
                        return themeBrush;
                    }))
                    {
                        var oldBrush = ThemeBrushes.FirstOrDefault(b => b.Name == brush.Name);

                        // Only names already present are replaced, and unknown names in the file
                        // are ignored. With duplicate names in the file, the last one wins.
                        if (oldBrush != null)
                        {
                            ThemeBrushes.Remove(oldBrush);
                            ThemeBrushes.Add(brush);
                        }
                    }
                    // Replacements were appended at the end, so the list is re-sorted by name.
                    ThemeBrushes = SortCollection(ThemeBrushes);
                    FilterText = _filterText ?? string.Empty;
                }
                // Imported colors are applied to the resources at once.
                SaveCommand();
            }
            catch (Exception e)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(e.Message)));
            }
        }

        public void ToFileCommand()
        {
            var filePath = _windowsDialogService.GetPathToFileSave(xmlFilters, "xml");

            if (filePath == null)
            {
                return;
            }

            var serilizer = new XmlSerializer(typeof(List<ThemeBrushSerializable>));
            var themeBrushSerializable = ThemeBrushes.Select(t => new ThemeBrushSerializable
            {
                Name = t.Name,
                Color = t.Color.ToString()
            })
                .ToList();

            using (var fileStream = File.Create(filePath))
            {
                serilizer.Serialize(fileStream, themeBrushSerializable);
            }
        }

        public void SaveCommand()
        {
            // With no theme dictionary found, nothing is written and no message is sent.
            if (themesResource is null)
            {
                return;
            }

            foreach (var themeBrush in ThemeBrushes)
            {
                // Reverses the renaming in LoadBrushes, e.g. "Base_Paper" back to
                // "MaterialDesignPaper".
                var themeColorName = themeBrush.Name.Replace("Base_", "MaterialDesign");
                themesResource[themeColorName] = themeBrush.Brush;
            }

            // Published so other views can react to the new colors.
            _messenger.Publish(new ThemeChangedMessage(this));
        }

        private async void OnColorChanged(object sender, EventArgs e)
        {
            // Every color change schedules its own save one second later. Changes are not merged,
            // so quick edits produce several saves.
            await Task.Delay(1000);
            SaveCommand();
        }

        private void LoadBrushes()
        {
            ObservableCollection<ThemeBrush> themeBrushes = new ObservableCollection<ThemeBrush>();

            // merge dictionary themes
            themesResource = System.Windows.Application.Current.Resources.MergedDictionaries
                .Where(rd => rd.Source != null)
                .SingleOrDefault(rd => Regex.Match(rd.Source.OriginalString, @"(\/Application.Core.Desktop;component\/Themes\/)((Theme))").Success);

            if (themesResource is null)
            {
                return;
            }

            // fetch brushes data
            foreach (var key in themesResource.Keys)
            {
                // Every key must be a string or the cast throws. A non-solid brush resource gives
                // a ThemeBrush with a null Brush.
                var name = ((string)key).Replace("MaterialDesign", "Base_");
                var brush = new ThemeBrush
                {
                    Name = name,
                    Brush = themesResource[key] as SolidColorBrush
                };
                brush.ColorChanged += OnColorChanged;
                themeBrushes.Add(brush);
            }

            ThemeBrushes = SortCollection(themeBrushes);
        }

        private ObservableCollection<ThemeBrush> SortCollection(ObservableCollection<ThemeBrush> brushes)
        {
            return new ObservableCollection<ThemeBrush>(brushes.OrderBy(e => e.Name));
        }

        /// <summary>
        /// Builds the sample controls shown in the preview; the slider runs 1 to 255 starting at
        /// 45. Services come from the Mvx IoC container rather than constructor parameters.
        /// </summary>
        public ThemeEditorViewModel()
        {
            _textBox = new TextListItemModel(31)
            {
                Text = "Text box",
            };
            _passwordBox = new PasswordTextListItemModel(31)
            {
                Text = "Password box",
                CanPeek = true
            };
            _comboBox = new ComboBoxListItemModel()
            {
                Text = "Combo box",
                ComboBoxItems = new List<object>() { "elem 1","elem 2", "elem 3", "elem 4" }
            };
            _checkBox = new CheckableListItemModel()
            {
                Text = "Check box",
            };
            _slider = new SliderListItemModel()
            {
                Text = "Slider",
                Min = 1,
                Max = 255,
                Value = 45,
                LargeChange = 15,
            };
            _label = new LabelListItemModel()
            {
                Text = "Label text",
                Header = "Label header"
            };
            DefaultDevice = new Cpx300w();
            _windowsDialogService = Mvx.IoCProvider.Resolve<IWindowsDialogService>();
            _wirelessDeviceService = Mvx.IoCProvider.Resolve<IWirelessDeviceService>();

            xmlFilters = new string[] { "Xml files (*.xml)|*.xml" };
        }
    }
}
