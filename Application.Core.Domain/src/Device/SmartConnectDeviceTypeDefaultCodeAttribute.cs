using System;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Default access code of a panel type that a SmartConnect module talks to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SmartConnectDeviceTypeDefaultCodeAttribute : Attribute
    {
        public string Code { get; private set; }

        public SmartConnectDeviceTypeDefaultCodeAttribute(string code)
        {
            Code = code;
        }
    }
}
