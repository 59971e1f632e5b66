using System.Collections.Generic;

namespace VALNOTEC.Config.Two.Core.Models
{
    /// <summary>
    /// What a restart keeps in the temporary file: the current configuration as an EMI file and
    /// the account numbers the user left unset, which a blank field would otherwise not tell apart
    /// from a stored value.
    /// </summary>
    public class TempFileModel
    {
        public byte[] SerializedEmiFile { get; set; }

        public List<int> NotSetAcnNumbers { get; set; }
    }
}
