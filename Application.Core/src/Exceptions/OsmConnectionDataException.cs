using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the OSM server rejects the connection data (address, serial number or device code).
    /// </summary>
    public class OsmConnectionDataException : Exception
    {
        public OsmConnectionDataException() : base("The OSM connection data is wrong.")
        {
        }
    }
}
