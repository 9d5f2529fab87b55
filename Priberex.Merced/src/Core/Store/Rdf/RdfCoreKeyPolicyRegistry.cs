/*
 * Maps identities to key policies. A policy is stored on the identity's RDF predicate when one
 * exists, and otherwise in a static dictionary. Lookups check the predicate first, then the
 * dictionary, then fall back to a supplied default or KeyPolicy.Default.
 */
using System.Collections.Generic;
using Priberex.Merced.Core.Rdf;

namespace Priberex.Merced.Core.Store.Rdf
{
    public static class RdfCoreKeyPolicyRegistry
    {
        /// <summary>
        /// Holds policies for identities that had no predicate at registration time; it is a plain
        /// static Dictionary with no locking.
        /// </summary>
        private static Dictionary<Identity, KeyPolicy> __knownPolicies = new Dictionary<Identity, KeyPolicy>();

        public static void RegisterKeyPolicy(this Identity keyId, KeyPolicy keyPolicy)
        {
            RdfPredicate rdfPredicate;
            if (RdfCoreProperty.TryGet(keyId, out rdfPredicate))
            {
                rdfPredicate.Set(keyPolicy);
            }
            else
            {
                // Uninitialized predicates are cached separately.
                __knownPolicies[keyId] = keyPolicy;
            }
        }

        public static KeyPolicy GetKeyPolicy(this Identity keyId)
        {
            return GetKeyPolicy(keyId, KeyPolicy.Default);
        }

        public static KeyPolicy GetKeyPolicy(this Identity keyId, KeyPolicy defaultKeyPolicy)
        {
            KeyPolicy keyPolicy;
            RdfPredicate rdfPredicate;
            if (RdfCoreProperty.TryGet(keyId, out rdfPredicate)
                && rdfPredicate.TryGet(out keyPolicy))
            {
                return keyPolicy;
            }

            // Reached when no predicate exists or the predicate holds no policy, so a policy
            // registered before its predicate existed is still found here.
            if (__knownPolicies.TryGetValue(keyId, out keyPolicy))
            {
                return keyPolicy;
            }

            return defaultKeyPolicy;
        }
    }
}
