namespace Application.Core.MvvmApp.Models
{
    /// <summary>
    /// One coloured part of a value bar: parts are drawn in Index order, each as long as its
    /// Length; ColorData is the colour as A, R, G, B bytes.
    /// </summary>
    public class ValueBarStep
    {
        public int Index { get; set; }

        public int Length { get; set; }

        public byte[] ColorData { get; set; }
    }
}
