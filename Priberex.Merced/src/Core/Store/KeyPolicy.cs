namespace Priberex.Merced.Core.Store
{
    /// <summary>
    /// Determines how to map a particular key when mapping keys into
    /// a specific container.
    /// </summary>
    public sealed class KeyPolicy : Extensible
    {
        /// <summary>
        /// Creates a policy without a key unique mode.
        /// </summary>
        public KeyPolicy()
        {
        }

        /// <summary>
        /// Creates a policy with the given key unique mode.
        /// </summary>
        public KeyPolicy(KeyUniqueMode uniqueMode)
        {
            // The mode is stored as an extension value; the parameterless constructor stores none,
            // which is what distinguishes Default from the three named policies.
            this.Set<KeyUniqueMode>(uniqueMode);
        }

        /// <summary>
        /// The MultipleValued policy, allows keys to map to multiple entries.
        /// </summary>
        public static readonly KeyPolicy Multiple = new KeyPolicy(KeyUniqueMode.Multiple);

        /// <summary>
        /// The SingularValued policy, replace values for existing keys.
        /// </summary>
        public static readonly KeyPolicy SingleLast = new KeyPolicy(KeyUniqueMode.SingleLast);

        /// <summary>
        /// The SingularValued policy, ignore values for existing keys.
        /// </summary>
        public static readonly KeyPolicy SingleFirst = new KeyPolicy(KeyUniqueMode.SingleFirst);

        /// <summary>
        /// defines the default behavior to be used to insert keys
        /// when not specific behavior is specified.
        /// </summary>
        public static readonly KeyPolicy Default = new KeyPolicy();
    }
}
