namespace Application.Core.Models
{
    /// <summary>
    /// The kinds of files the application opens or writes. FileExtensions maps them to their
    /// extensions.
    /// </summary>
    public enum FileExtension
    {
        /// <summary>
        /// Configuration file.
        /// </summary>
        Cpx,
        Xml,
        Json,
        /// <summary>
        /// Configuration wrapped together with the state of a restarted application.
        /// </summary>
        cfguw,
        /// <summary>
        /// Single firmware file.
        /// </summary>
        EFIZ,
        /// <summary>
        /// Firmware pack.
        /// </summary>
        Firmware,
        Srec,
        AEufw,
        SmartHomeEufw,
        /// <summary>
        /// Event history as plain text.
        /// </summary>
        CSV,
        /// <summary>
        /// Event history, encrypted.
        /// </summary>
        LOG,
        Bmp,
        Png,
        /// <summary>
        /// A file of no kind the program knows.
        /// </summary>
        Unknown
    }
}
