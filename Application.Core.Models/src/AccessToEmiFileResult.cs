using Application.Core.Domain.Connection;

namespace Application.Core.Models
{
    /// <summary>
    /// Outcome of an access-code check: whether the code matched, and which authorization type
    /// applies.
    /// </summary>
    public class AccessToEmiFileResult
    {
        public bool IsCorrectCode { get; set; }
        public AuthorizationType AuthorizationType { get; set; }
    }
}
