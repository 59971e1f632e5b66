using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Application.Core.Domain.SmartDevices;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Jallanor.Domain.Events.Types.Zw;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using MvvmCross;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    /// <summary>
    /// Bindable wrapper for a smart device. Setters also raise the display properties derived from
    /// them.
    /// </summary>
    public class SmartDeviceObservable : MvxNotifyPropertyChanged, ISmartDevice, IListItem
    {
        private int _serialNumber;
        private int _productId;
        private int _typeId;
        private int _manufacturer;
        private int _node;
        private int _rule;
        private string _name;
        private SmartDeviceClass _class;
        private ICollection<SmartHomeTriggerObservable> _triggers;
        private bool _showTriggers;
        public int SerialNumber
        {
            get => _serialNumber;
            set => SetProperty(ref _serialNumber, value);
        }

        public int ProductId
        {
            get => _productId;
            set => SetProperty(ref _productId, value);
        }

        public int TypeId
        {
            get => _typeId;
            set
            {
                // DisplayName and TypeIdText are derived from TypeId.
                SetProperty(ref _typeId, value);

                RaisePropertyChanged(() => DisplayName);
                RaisePropertyChanged(() => TypeIdText);
                RaisePropertyChanged(() => DisplayNameFull);
            }
        }

        /// <summary>
        /// Four uppercase hex digits, e.g. 26 gives "001A".
        /// </summary>
        public string TypeIdText => $"{TypeId:X4}";

        public int Manufacturer
        {
            get => _manufacturer;
            set
            {
                SetProperty(ref _manufacturer, value);

                RaisePropertyChanged(() => DisplayName);
                RaisePropertyChanged(() => ManufacturerText);
                RaisePropertyChanged(() => DisplayNameFull);
            }
        }

        /// <summary>
        /// Depends on _smartDeviceService, which both constructors resolve before any property is
        /// set.
        /// </summary>
        public string ManufacturerText => _smartDeviceService.ProductIdToManufacturerName(Manufacturer);

        public int Node
        {
            get => _node;
            // Node is set only from the wrapped device in the constructor.
            private set
            {
                SetProperty(ref _node, value);

                RaisePropertyChanged(() => DisplayName);
                RaisePropertyChanged(() => DisplayNameFull);
            }
        }

        public int Rule
        {
            get => _rule;
            set => SetProperty(ref _rule, value);
        }

        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);

                RaisePropertyChanged(() => DisplayNameFull);
            }
        }

        public SmartDeviceClass Class
        {
            get => _class;
            set => SetProperty(ref _class, value);
        }

        public ICollection<SmartHomeTriggerObservable> Triggers
        {
            get => _triggers;
            set => SetProperty(ref _triggers, value);
        }

        public bool ShowTriggers
        {
            get => _showTriggers;
            set => SetProperty(ref _showTriggers, value);
        }

        private readonly ISmartDeviceService _smartDeviceService;

        public SmartDevice BaseDevice { get; }
        public ICollection<SmartDeviceAdvancedParameter> AdvancedParameters { get; }

        public SmartDeviceObservable()
        {
            // Resolved from the MvvmCross IoC container, so the container must be set up before
            // any smart device is wrapped.
            _smartDeviceService = Mvx.IoCProvider.Resolve<ISmartDeviceService>();

            Triggers = new ObservableCollection<SmartHomeTriggerObservable>();
        }

        /// <summary>
        /// device must be a SmartDevice. BaseDevice is dereferenced below without a null check.
        /// </summary>
        public SmartDeviceObservable(ISmartDevice device) : this()
        {
            SerialNumber = device.SerialNumber;
            ProductId = device.ProductId;
            TypeId = device.TypeId;
            Manufacturer = device.Manufacturer;
            Node = device.Node;
            Rule = device.Rule;
            Name = device.Name;
            Class = device.Class;
            IconResourceName = device.IconResourceName;

            BaseDevice = device as SmartDevice;
            AdvancedParameters = _smartDeviceService.GetAdvancedParameters(BaseDevice);

            // Stored values are applied only when their count matches the service's parameter
            // list. Otherwise, including when none are stored, the base device gets all defaults,
            // e.g. 3 stored against 4 expected gives 4 defaults.
            if (BaseDevice.AdvancedParameters?.Count == AdvancedParameters.Count)
            {
                for (var i = 0; i < AdvancedParameters.Count; i++)
                {
                    // Values are matched by position: the i-th stored value goes to the i-th
                    // parameter.
                    AdvancedParameters.ElementAt(i).Value = BaseDevice.AdvancedParameters[i];
                }
            }
            else
            {
                BaseDevice.AdvancedParameters = AdvancedParameters.Select(ap => ap.DefaultValue).ToList();
            }
        }

        public string IconResourceName { get; }

        /// <summary>
        /// Manufacturer and type in hex, node in decimal, e.g. 0x10F, 0x2 and node 7 give
        /// "010F-0002-00007".
        /// </summary>
        public string DisplayName => $"{Manufacturer:X4}-{TypeId:X4}-{Node:D5}";

        /// <summary>
        /// A blank or whitespace-only Name falls back to the generated DisplayName.
        /// </summary>
        private string DisplayNameReal =>
            string.IsNullOrWhiteSpace(Name) ? DisplayName : Name;

        public string DisplayNameFull => DisplayNameReal ?? "";

        public override string ToString() => DisplayName;

        /// <summary>
        /// Returns a copy of the domain device, not an observable. Derived classes may return
        /// observables instead.
        /// </summary>
        public virtual object Clone() => BaseDevice.Clone() as SmartDevice;
    }
}
