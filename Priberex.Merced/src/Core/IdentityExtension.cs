using System;

namespace Priberex.Merced.Core
{
    /// <summary>
    /// Utility methods passed to convert types to identity.
    /// </summary>
    public static class IdentityExtension
    {
        #region Public Extension Methods

        /// <summary>
        /// Convert a string to its corresponding hash identity.
        /// </summary>
        /// <param name="s">string to transform to an identity</param>
        /// <returns>identity that corresponds to a hashed string</returns>
        public static Identity ToHashIdentity(this string s)
        {
            // Equal strings always give the same identity, so this can serve as a stable key for
            // repeated text.
            return Identity.Hash(s);
        }

        #endregion
    }
}
