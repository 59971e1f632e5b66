namespace Application.Core.Utils
{
    /// <summary>
    /// A named number used like an enum member that can carry text, e.g. a connection step or a
    /// remote controller button function. ParamAsBool is a flag of the value's own meaning; for a
    /// connection step it marks a step whose progress cannot be measured.
    /// </summary>
    public class UniversalValue
    {
        public int Value { get; }

        public string Name { get; }

        public bool ParamAsBool { get; }

        public UniversalValue(int value, string name, bool isThinking = false)
        {
            Value = value;
            Name = name;
            ParamAsBool = isThinking;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
