/*
 * Keeps one SocialConfiguration per person id in an in-memory dictionary and routes every
 * profile-source read and write through it. The constructor fills the cache from the values the
 * attribute service returns for the social configuration property. A later lookup for an id not
 * yet cached creates an empty configuration and caches it. The setters change the cached object
 * and then call Save on it, so changes are persisted as they happen. Cache access in lookups, Wipe
 * and Dispose is serialized on one lock object, and Wipe asks each configuration to wipe itself
 * before emptying the cache.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Utilities;


namespace Priberex.Merced.Outlook.Core
{
    public class ProfileImageManager : IProfileImageManager, IDisposable
    {
        /// <summary>
        /// Keys are person id strings compared with the default ordinal, case-sensitive string
        /// comparer.
        /// </summary>
        private Dictionary<string, SocialConfiguration> _cache;        
        /// <summary>
        /// Guards _cache in GetSocialConfiguration, Wipe and Dispose; Initialize runs from the
        /// constructor without taking it.
        /// </summary>
        private object _cacheLock = new object();

        #region Constructors
        public ProfileImageManager(ApplicationContext context)
        {
            // Context must be set before Initialize, because AttributeService reads through it.
            Context = context;

            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleAndReport(ex);
            }
        }
        #endregion

        #region Initializer
        private void Initialize()
        {
            try
            {
                _cache = new Dictionary<string, SocialConfiguration>();

                IEnumerable<KeyValuePair<Priberex.Merced.Core.Identity, string>> values = AttributeService.GetValues(SocialConfiguration.SocialConfigurationProperty);

                foreach (KeyValuePair<Priberex.Merced.Core.Identity, string> pair in values)
                {
                    // The identity's ToString value is the key, so callers must pass ids in that
                    // same form to find these entries.
                    string personId = pair.Key.ToString();
                    SocialConfiguration configuration = new SocialConfiguration(personId, pair.Value, AttributeService);
                    configuration.Initialize();
                    // A repeated key makes Add throw; the catch below then ends the loop, and the
                    // entries already added stay in the cache.
                    _cache.Add(personId, configuration);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleAndReport(ex);
            }
        }
        #endregion

        #region IProfileImageManager implementation
        public ProfileSource GetCurrentSource(string personId)
        {
            ProfileSource result = GetSocialConfiguration(personId).Current;

            return result;
        }

        public void SetCurrentSource(string personId, ProfileSource source)
        {
            GetSocialConfiguration(personId).Current = source;
            // Both calls return the same cached instance, so Save persists the source just set.
            GetSocialConfiguration(personId).Save();
        }

        public IEnumerable<ProfileSource> GetExcludedSources(string personId)
        {
            IEnumerable<ProfileSource> results = GetSocialConfiguration(personId).Excluded;

            return results;
        }

        public void SetExcludedSource(string personId, ProfileSource source)
        {
            GetSocialConfiguration(personId).Excluded.Add(source);
            GetSocialConfiguration(personId).Save();
        }

        public void ExcludeCurrentSource(string personId)
        {
            SocialConfiguration config = GetSocialConfiguration(personId);

            // Nothing changes or is saved when no source is current; otherwise the current source
            // moves to the excluded list, current becomes Unknown, and one Save persists both
            // changes.
            if (config.Current != ProfileSource.Unknown)
            {
                config.Excluded.Add(config.Current);
                config.Current = ProfileSource.Unknown;
                config.Save();
            }            
        }

        public bool IsSourceExcluded(string personId, ProfileSource source)
        {
            bool result = false;

            // The lookup creates and caches a configuration for an unknown id; the scan then stops
            // at the first excluded source that matches.
            IEnumerable<ProfileSource> excludedSources = GetExcludedSources(personId);

            foreach (ProfileSource excludedSource in excludedSources)
            {
                if (excludedSource == source)
                {
                    result = true;
                    break;
                }              
            }

            return result;
        }

        public void Dispose()
        {
            lock (_cacheLock)
            {
                _cache = null;
            }
        }
        #endregion

        private SocialConfiguration GetSocialConfiguration(string personId)
        {
            SocialConfiguration result;

            // Check, create and add happen under one lock, so two threads asking for the same new
            // id cannot both add it, which would make Add throw.
            lock (_cacheLock)
            {
                if (_cache.ContainsKey(personId) == false)
                {
                    // Nothing was loaded for this id, so null is passed as the stored value; the
                    // configuration is initialized before it becomes visible in the cache.
                    SocialConfiguration social = new SocialConfiguration(personId, null, AttributeService);
                    social.Initialize();

                    _cache.Add(personId, social);
                }

                result = _cache[personId];
            }

            return result;
        }

        public void Wipe()
        {
            lock (_cacheLock)
            {
                foreach (SocialConfiguration config in _cache.Values)
                {
                    config.Wipe();
                }

                _cache.Clear();
            }
        }

        #region Helpers
        private ApplicationContext Context { get; set; }
        private Priberex.Merced.Core.Attribute.IAttributeService AttributeService
        {
            get
            {
                return Context.AttributeService;
            }
        }
        #endregion
    }
}
