using System;
using System.Text;
using Application.Core.Services;
using NLog.LayoutRenderers;
using NLog.LayoutRenderers.Wrappers;

namespace Application.Core.Desktop.Utils
{
    /// <summary>
    /// ${encrypt:inner}: the inner layout encrypted as the exported files are (ICryptographyService's
    /// AES-256), written as one Base64 line.
    /// </summary>
    [LayoutRenderer("encrypt")]
    public class EncryptLayoutRendererWrapper : WrapperLayoutRendererBase
    {
        private static readonly ICryptographyService Cryptography = new CryptographyService();

        protected override string Transform(string text)
        {
            return Convert.ToBase64String(Cryptography.AES256Encode(Encoding.UTF8.GetBytes(text)));
        }
    }
}
