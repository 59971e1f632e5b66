/*
 * Turns SNAP-L section lists into SmartDevice objects and back. CreateSmartDeviceFromSections
 * picks a class-specific subtype, fills identity, name and line, and takes advanced-parameter
 * values from Command sections, with defaults from the static per-class table. GetWriteSections
 * and GetWriteSectionsAdvanced rebuild the identity, name and line sections through
 * GetIdentitySections and then append Command sections. Numeric text is parsed leniently, and
 * anything unparsable reads as 0. The context is used only to look up a missing name and may be
 * null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;

namespace Application.Core.Services
{
    /// <summary>
    /// Smart (Z-Wave) devices as the panel exchanges them over SNAP-L. A device is described by
    /// a DeviceSerialNumber section holding serial number, product id, type id, manufacturer,
    /// node, rule and class; a Name section; for devices on a zone or output line an
    /// InputOrOutputIndexADR section with the line; and one Command section (parameter number,
    /// value) per advanced parameter.
    /// </summary>
    public class SmartDeviceService : ISmartDeviceService
    {
        /// <summary>
        /// Sections with fewer values are ignored, so index 6, the class, is always present when
        /// read.
        /// </summary>
        private const int IdentityValuesCount = 7;

        /// <summary>
        /// Keyed by numeric manufacturer id. ProductIdToManufacturerName looks its argument up
        /// here.
        /// </summary>
        private static readonly Dictionary<int, string> Manufacturers = new Dictionary<int, string>
        {
            { 0x0060, "Everspring" },
            { 0x0086, "Aeotec" },
            { 0x010F, "Fibaro" },
            { 0x0115, "Z-Wave.Me" },
            { 0x0131, "Zipato" },
            { 0x0154, "Popp" },
            { 0x0159, "Qubino" }
        };

        /// <summary>
        /// The advanced parameters of each kind of device: number, name, limits and default.
        /// </summary>
        private static readonly Dictionary<SmartDeviceClass, SmartDeviceAdvancedParameter[]> ParametersByClass = new Dictionary<SmartDeviceClass, SmartDeviceAdvancedParameter[]>
        {
            {
                SmartDeviceClass.DoorWindow, new[]
                {
                    Parameter(1, "Alarm cancellation delay", 0, 3600, 0),
                    Parameter(2, "LED indication", 0, 1, 1),
                    Parameter(3, "Tamper alarm", 0, 1, 1)
                }
            },
            {
                SmartDeviceClass.Pir, new[]
                {
                    Parameter(1, "Motion sensitivity", 8, 255, 10),
                    Parameter(2, "Motion blind time", 0, 15, 15),
                    Parameter(6, "Motion alarm cancellation delay", 1, 32767, 30),
                    Parameter(80, "LED signalling mode", 0, 26, 10)
                }
            },
            {
                SmartDeviceClass.Wallplug, new[]
                {
                    Parameter(1, "Always on", 0, 1, 1),
                    Parameter(2, "Restore state after power failure", 0, 1, 1),
                    Parameter(11, "Power reports threshold", 0, 100, 15)
                }
            },
            {
                SmartDeviceClass.Dimmer, new[]
                {
                    Parameter(1, "Minimum brightness level", 1, 98, 1),
                    Parameter(2, "Maximum brightness level", 2, 99, 99),
                    Parameter(9, "Restore state after power failure", 0, 1, 1)
                }
            },
            {
                SmartDeviceClass.Thermostat, new[]
                {
                    Parameter(1, "Display orientation", 0, 1, 0),
                    Parameter(2, "Temperature report threshold", 0, 50, 5)
                }
            }
        };

        /// <summary>
        /// Only GetKnownName reads this, through a null-conditional access.
        /// </summary>
        private readonly IDataContext _context;

        /// <summary>
        /// ConfigSerializer builds the service without a context (null).
        /// </summary>
        public SmartDeviceService(IDataContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Null when the sections do not describe a smart device.
        /// </summary>
        public SmartDevice CreateSmartDeviceFromSections(ICollection<SectionValue> sections)
        {
            // A null section list returns null. The first DeviceSerialNumber section with at least
            // seven values is used, and any later ones are ignored.
            var identity = sections?.FirstOrDefault(s => s.Type == SectionType.DeviceSerialNumber && s.Values.Count >= IdentityValuesCount);
            if (identity == null)
            {
                return null;
            }

            // The class is read first so CreateDevice can choose the subtype before any field is
            // filled.
            var smartDeviceClass = (SmartDeviceClass)ToInt(identity.Values[6]);
            var device = CreateDevice(smartDeviceClass);
            device.SerialNumber = ToInt(identity.Values[0]);
            device.ProductId = ToInt(identity.Values[1]);
            device.TypeId = ToInt(identity.Values[2]);
            device.Manufacturer = ToInt(identity.Values[3]);
            device.Node = ToInt(identity.Values[4]);
            device.Rule = ToInt(identity.Values[5]);
            device.Class = smartDeviceClass;
            // An empty name from a Name section is kept. Only a missing section or a null value
            // falls back to the name the panel configuration knows for this serial number, or to
            // an empty string.
            device.Name = sections.FirstOrDefault(s => s.Type == SectionType.Name)?.Value ?? GetKnownName(device.SerialNumber);

            // Only the first line section is used. A device that is both input and output gets the
            // same line in LineIn and LineOut, and a device that is neither ignores it.
            var line = sections.FirstOrDefault(s => s.Type == SectionType.InputOrOutputIndexADR);
            if (line != null)
            {
                if (device is ISmartDeviceInput input)
                {
                    input.LineIn = ToInt(line.Value);
                }

                if (device is ISmartDeviceOutput output)
                {
                    output.LineOut = ToInt(line.Value);
                }
            }

            // Command values are keyed by parameter number, and when a number repeats, the last
            // section wins. For example, sections (2, 5) and (2, 7) give parameter 2 the value 7.
            var parameters = GetAdvancedParameters(device);
            var values = sections.Where(s => s.Type == SectionType.Command && s.Values.Count >= 2)
                .GroupBy(s => ToInt(s.Values[0]))
                .ToDictionary(g => g.Key, g => (uint)ToLong(g.Last().Values[1]));
            // The list follows the order of the class's table, not of the sections. Numbers
            // missing from the table are dropped, and numbers missing from the sections take the
            // default. For example, a Dimmer read with only (9, 0) gets 1, 99, 0.
            device.AdvancedParameters = parameters
                .Select(p => values.TryGetValue(p.Id, out var value) ? value : p.DefaultValue)
                .ToList();

            return device;
        }

        /// <summary>
        /// A new list of the parameters of the device's kind, each at its default value.
        /// </summary>
        public ICollection<SmartDeviceAdvancedParameter> GetAdvancedParameters(SmartDevice device)
        {
            // A null device, or a class absent from the table such as the plain SmartDevice built
            // for an unknown class, gives an empty list.
            if (device == null || !ParametersByClass.TryGetValue(device.Class, out var parameters))
            {
                return new List<SmartDeviceAdvancedParameter>();
            }

            // Each call builds fresh objects, so setting Value on the result, as
            // SectionValueToAdvancedParameter does, leaves the static table unchanged.
            return parameters.Select(p => new SmartDeviceAdvancedParameter
            {
                Id = p.Id,
                Name = p.Name,
                Info = p.Info,
                IsReadOnly = p.IsReadOnly,
                MinValue = p.MinValue,
                MaxValue = p.MaxValue,
                DefaultValue = p.DefaultValue,
                Value = p.DefaultValue
            }).ToList();
        }

        /// <summary>
        /// Everything the panel keeps of the device, with its advanced parameters as stored.
        /// </summary>
        public ICollection<SectionValue> GetWriteSections(SmartDevice device)
        {
            var sections = GetIdentitySections(device);
            var parameters = GetAdvancedParameters(device).ToList();
            for (var i = 0; i < parameters.Count; i++)
            {
                // Stored values are used only when their count equals the table's. Otherwise every
                // parameter is written at its default. For example, a Pir holding three values
                // instead of four writes 10, 15, 30, 10.
                var value = device.AdvancedParameters != null && device.AdvancedParameters.Count == parameters.Count
                    ? device.AdvancedParameters[i]
                    : parameters[i].DefaultValue;
                // Number then value, the same order CreateSmartDeviceFromSections reads back.
                sections.Add(new SectionValue(SectionType.Command, parameters[i].Id, value));
            }

            return sections;
        }

        /// <summary>
        /// The device and the given parameters with the values at the same positions; null when
        /// there is no parameter to write.
        /// </summary>
        public ICollection<SectionValue> GetWriteSectionsAdvanced(SmartDevice device, SmartDeviceAdvancedParameter[] parameters, IList<uint> values)
        {
            // Null or empty parameters or values give null rather than identity sections alone.
            if (parameters == null || parameters.Length == 0 || values == null || values.Count == 0)
            {
                return null;
            }

            var sections = GetIdentitySections(device);
            // Pairs are taken by position and stop at the shorter list. For example, three
            // parameters with two values write two Command sections.
            for (var i = 0; i < parameters.Length && i < values.Count; i++)
            {
                sections.Add(new SectionValue(SectionType.Command, parameters[i].Id, values[i]));
            }

            return sections;
        }

        public string ProductIdToManufacturerName(int productId)
        {
            // Ids not in the table become "0x" plus at least four uppercase hex digits. For
            // example, 512 gives 0x0200.
            return Manufacturers.TryGetValue(productId, out var name)
                ? name
                : "0x" + productId.ToString("X4", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A parameter read from the device (Command section: number, value), described as the
        /// device's kind describes it; an unknown number keeps only number and value.
        /// </summary>
        public SmartDeviceAdvancedParameter SectionValueToAdvancedParameter(SectionValue section, SmartDevice device)
        {
            // Missing values read as 0, so an empty section yields parameter 0 with value 0.
            var id = section.Values.Count > 0 ? ToInt(section.Values[0]) : 0;
            var value = section.Values.Count > 1 ? (uint)ToLong(section.Values[1]) : 0;

            // A number not in the device's table, or a class without a table, gives a bare
            // parameter carrying only Id and the value set below.
            var parameter = GetAdvancedParameters(device).FirstOrDefault(p => p.Id == id) ?? new SmartDeviceAdvancedParameter { Id = id };
            parameter.Value = value;
            return parameter;
        }

        /// <summary>
        /// The name the open panel configuration gives the device with this serial number, for
        /// devices read without a name.
        /// </summary>
        private string GetKnownName(int serialNumber)
        {
            // Only a CurrentContext that is an ICpxDevice is searched, and the first device with a
            // matching serial number supplies the name. With no context, another kind of context,
            // or no match, the name is empty.
            var panel = _context?.CurrentContext as ICpxDevice;
            return panel?.SmartDevices.FirstOrDefault(d => d.SerialNumber == serialNumber)?.Name ?? string.Empty;
        }

        private static List<SectionValue> GetIdentitySections(SmartDevice device)
        {
            // The class is written as its int value so CreateSmartDeviceFromSections can cast it
            // back. A null name is written as an empty string.
            var sections = new List<SectionValue>
            {
                new SectionValue(SectionType.DeviceSerialNumber, device.SerialNumber, device.ProductId, device.TypeId,
                    device.Manufacturer, device.Node, device.Rule, (int)device.Class),
                new SectionValue(SectionType.Name, device.Name ?? string.Empty)
            };

            // Input is checked first, so a device that is both writes only LineIn, unlike reading,
            // which sets both.
            if (device is ISmartDeviceInput input)
            {
                sections.Add(new SectionValue(SectionType.InputOrOutputIndexADR, input.LineIn));
            }
            else if (device is ISmartDeviceOutput output)
            {
                sections.Add(new SectionValue(SectionType.InputOrOutputIndexADR, output.LineOut));
            }

            return sections;
        }

        private static SmartDevice CreateDevice(SmartDeviceClass smartDeviceClass)
        {
            // Any class without a case, including values the enum does not define, falls to the
            // base SmartDevice, which has no parameter table.
            switch (smartDeviceClass)
            {
                case SmartDeviceClass.DoorWindow:
                    return new SmartDeviceDoorWindow();
                case SmartDeviceClass.Thermostat:
                    return new SmartDeviceThermostat();
                case SmartDeviceClass.Wallplug:
                    return new SmartDeviceWallplug();
                case SmartDeviceClass.Dimmer:
                    return new SmartDeviceDimmer();
                case SmartDeviceClass.Pir:
                    return new SmartDevicePIR();
                default:
                    return new SmartDevice();
            }
        }

        /// <summary>
        /// Value starts equal to the default, and GetAdvancedParameters copies both.
        /// </summary>
        private static SmartDeviceAdvancedParameter Parameter(int id, string name, int min, int max, uint defaultValue)
        {
            return new SmartDeviceAdvancedParameter
            {
                Id = id,
                Name = name,
                MinValue = min,
                MaxValue = max,
                DefaultValue = defaultValue,
                Value = defaultValue
            };
        }

        /// <summary>
        /// Goes through ToLong, so unparsable text also gives 0.
        /// </summary>
        private static int ToInt(string text)
        {
            return (int)ToLong(text);
        }

        private static long ToLong(string text)
        {
            // Accepts an optional sign and surrounding whitespace in the invariant culture.
            // Anything else, including null, empty or hex text, reads as 0.
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }
    }
}
