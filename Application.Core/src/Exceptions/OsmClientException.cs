using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the OSM server answers with an error; the message is the server's.
    /// </summary>
    public class OsmClientException : Exception
    {
        public OsmClientException(string message) : base(message)
        {
        }
    }
}
