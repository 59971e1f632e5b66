using System;

namespace Application.Core.Exceptions
{
    /// <summary>
    /// Thrown when the OSM server rejects the password.
    /// </summary>
    public class WrongOsmPaswordException : Exception
    {
        public WrongOsmPaswordException() : base("The OSM password is wrong.")
        {
        }
    }
}
