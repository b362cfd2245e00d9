namespace VeldaRix.Setup
{
    /// <summary>
    /// A step of the installation. The name is also the key of its text in the language files.
    /// </summary>
    public class SetupPhase
    {
        public string Name { get; }

        /// <summary>
        /// True for phases that can take a long time, such as applying the image.
        /// </summary>
        public bool IsLengthy { get; }

        public SetupPhase(string name, bool isLengthy)
        {
            Name = name;
            IsLengthy = isLengthy;
        }
    }
}
