using System;

namespace Application.Core.Jallanor.Domain.Configuration
{
    /// <summary>
    /// What JallanorService converts: the configuration and the hash used for the event table
    /// (bytes, start, length; a length of -1 means to the end).
    /// </summary>
    public class SmartHomeConfigurationInputModel
    {
        public SmartHomeConfiguration Configuration { get; set; }
        public Func<byte[], int, int, uint> HashFunction { get; set; }
    }
}
