/*
 * Gives transmitter models shared state and default display names for their wired inputs and
 * outputs. Each instance starts with an empty partition collection and a fresh monitoring events
 * object. The naming methods turn a zero-based Id into a one-based number and choose a label from
 * the model's TamperInput and BidirectionalIO flags and its WiredInputs count, so models change
 * the labels through their properties unless they override these virtual methods.
 */
using System.Collections.Generic;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Partitions;
using Application.Core.Resources;

namespace Application.Core.Domain.Device
{ 
    public abstract class TransmitterDevice : Device, ITransmitterDevice, IInputFormattingDevice, IOutputFormattingDevice
    { 
        public ICollection<TransmitterPartition> Partitions { get; set; }
        public TransmitterMonitoringEvents MonitoringEvents { get; set; }

        public TransmitterDevice()
        {
            Partitions = new List<TransmitterPartition>();  
            MonitoringEvents = new TransmitterMonitoringEvents();
        }

        public virtual string FormatOutputName(IOutput output)
        {
            var nameTemplate = Resource.OutputDefaultNameTemplate;
            var number = (output?.Id ?? 0) + 1;
            // Outputs above the first (with TamperInput) or above the second (without) get the
            // contact-style label; without TamperInput, Id 2 gives number 3 and "3 (NC-NO-C)",
            // while Id 1 gives "2 (OUT2)". A null output is treated as Id 0.
            var name = number > (Properties.Support.TamperInput ? 1 : 2) ? $"{number} (NC-NO-C)" : $"{number} (OUT{number})";
            // BidirectionalIO overrides both the template and the label, leaving only the number.
            if (Properties.Support.BidirectionalIO)
            {
                nameTemplate = Resource.LineOutputDefaultNameTemplate;
                name = $"{((output?.Id ?? 0) + 1)}";
            }
            return string.Format(nameTemplate, name);
        }

        public virtual string FormatOutputNameShort(IOutput output)
        {
            var number = (output?.Id ?? 0) + 1;
            var name = number > (Properties.Support.TamperInput ? 1 : 2) ? $"NC{number}-NO{number}-C{number}" : $"OUT{number}";
            if (Properties.Support.BidirectionalIO)
            {
                name = $"I/O {((output?.Id ?? 0) + 1)}";
            }
            return name;
        }

        public virtual string FormatInputName(Inputs.IInput input)
        {
            // A user-given name wins; only blank or whitespace names fall back to a default, and
            // the stored name is returned untrimmed.
            if (string.IsNullOrEmpty(input?.Name?.Trim()))
            {
                var nameTemplate = Resource.InputDefaultNameTemplate;
                var name = $"IN{(input?.Id ?? 0) + 1}";
                // With TamperInput the last wired input is the tamper line and inputs after it
                // shift down by one; with WiredInputs 9, Id 8 becomes "TMP" and Id 9 becomes
                // "IN9".
                if (Properties.Support.TamperInput)
                {
                    if (((input?.Id ?? 0) + 1) == Counts.WiredInputs)
                        name = "TMP";
                    if (((input?.Id ?? 0) + 1) > Counts.WiredInputs)
                        name = $"IN{((input?.Id ?? 0) + 1) - 1}";
                }
                if (Properties.Support.BidirectionalIO)
                {
                    nameTemplate = Resource.LineInputDefaultNameTemplate;
                    name = $"{((input?.Id ?? 0) + 1)}";
                }
                return string.Format(nameTemplate, name);
            }
            return input.Name;
        }

        public virtual string FormatInputNameShort(Inputs.IInput input)
        {
            if (string.IsNullOrEmpty(input?.Name?.Trim()))
            {
                var name = $"IN{(input?.Id ?? 0) + 1}";
                if (Properties.Support.TamperInput)
                {
                    if (((input?.Id ?? 0) + 1) == Counts.WiredInputs)
                        name = "TMP";
                    if (((input?.Id ?? 0) + 1) > Counts.WiredInputs)
                        name = $"IN{((input?.Id ?? 0) + 1) - 1}";
                }
                if (Properties.Support.BidirectionalIO)
                {
                    name = $"I/O {((input?.Id ?? 0) + 1)}";
                }
                return name;
            }
            return input.Name;
        }
    }
}
