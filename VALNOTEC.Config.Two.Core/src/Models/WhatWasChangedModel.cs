namespace VALNOTEC.Config.Two.Core.Models
{
    /// <summary>
    /// The parts of a configuration that differ between two devices.
    /// </summary>
    public class WhatWasChangedModel
    {
        public bool SystemConfiguration { get; set; }

        public bool DetectorsGroup { get; set; }

        public bool UsersGroup { get; set; }

        public bool SmartDevices { get; set; }
    }
}
