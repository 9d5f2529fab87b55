/*
 * Caches the identity (uid), profile URL and image URL of the people shown in Outlook, so each
 * person needs at most one lookup through the LinkedIn API. Entries are keyed by a person's node
 * id, or by lower-cased name for the user's connections. Every table is static, so all instances
 * share the cached data. The constructor queues API initialization, then the user's own details,
 * then the connection list. Query methods check the cache first and call the API only for people
 * not yet searched. Keys are always lower-cased on add, remove and lookup, and the first value
 * stored under a key stays until that key is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priberex.Merced.Core.Block;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Model;
using Priberex.Welvorix.LinkedIn;
using Priberex.Reporting;
using Priberex.Threading;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Wraps a LinkedInApi instance and keeps lookup results in the static tables below, so results
    /// outlive any one manager instance.
    /// </summary>
    public class LinkedInManager : IDisposable
    {
        #region Fields
        /// <summary>
        /// Expiry windows handed to BlockMetadata by NewCacheMetadata: a block counts as expired
        /// after 72 hours and expiring soon after 24 hours.
        /// </summary>
        private const int _cacheExpiredHours = 72;
        private const int _cacheExpiringSoonHours = 24;
        /// <summary>
        /// Maps a lower-cased key (node id text or person name) to a uid; the two URL tables below
        /// are keyed by that uid, not by the person key.
        /// </summary>
        static Hashtable _uid_cache = new Hashtable();
        static Hashtable _image_url_cache = new Hashtable();
        static Hashtable _profile_url_cache = new Hashtable();
        /// <summary>
        /// Records keys already sent to the API, including those that returned nothing, so a person
        /// with no match is not queried again.
        /// </summary>
        static Hashtable _person_items_searched = new Hashtable();
        ApplicationContext _context;
        LinkedInApi _linkedInApi = null;
        /// <summary>
        /// The user's own details, set by CacheSelf; TryGetCachedImageUrl and TryGetProfileUrl use
        /// these directly when the person is the user.
        /// </summary>
        static string _my_image_url = string.Empty;
        static string _my_profile_url = string.Empty;
        static string _my_uid = string.Empty;
        /// <summary>
        /// Per-instance counter that appears only in the log message written after each person
        /// lookup.
        /// </summary>
        int _apiHitCount = 0;
        #endregion

        #region Properties
        private static string MyImageUrl
        {
            get { return _my_image_url; }
            set { _my_image_url = value; }
        }

        private static string MyProfileUrl
        {
            get { return _my_profile_url; }
            set { _my_profile_url = value; }
        }


        private static string MyUid
        {
            get { return _my_uid; }
            set { _my_uid = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Stores true under the person's key; a person without a Node gets no key and is not
        /// recorded.
        /// </summary>
        public void AddToPersonItemsSearched(PersonItem personItem)
        {
            string key = string.Empty;
            if (TryGetKeyForPersonItem(personItem, out key))
            {
                AddToCache(_person_items_searched, key, true);
            }
        }

        public bool PersonPreviouslySearched(PersonItem personItem)
        {
            string key = string.Empty;
            if (TryGetKeyForPersonItem(personItem, out key))
            {
                return KeyInCache(_person_items_searched, key);
            }
            return false;
        }

        /// <summary>
        /// Checks only the node-id key, so a person cached only by name through CacheConnections is
        /// not counted here.
        /// </summary>
        private bool IsPersonCached(PersonItem personItem)
        {
            string uid = string.Empty;
            return TryGetUid(personItem, out uid);
        }

        /// <summary>
        /// Adds nothing when the person has no Node or the uid is empty; a URL that is null is
        /// skipped, but the uid and any other URL are still stored.
        /// </summary>
        public void AddPersonItemToCache(PersonItem personItem, string uid, string profile_url, string image_url)
        {
            string key = string.Empty;
            if (TryGetKeyForPersonItem(personItem, out key))
            {
                AddToCache(key, uid, profile_url, image_url);
            }
        }

        public void RemovePersonItemFromCache(PersonItem personItem)
        {
            string key = string.Empty;
            if (TryGetKeyForPersonItem(personItem, out key))
            {
                RemoveFromCache(key);
            }
        }

        public void AddNameToCache(string name, string uid, string profile_url, string image_url)
        {
            AddToCache(name, uid, profile_url, image_url);
        }

        /// <summary>
        /// Stores the uid and profile URL but no image URL, and only when the person, uid and URL
        /// are all present.
        /// </summary>
        private void AddProfileUrlToCache(PersonItem personItem, string uid, string profile_url)
        {
            if (personItem != null && !string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty(profile_url))
            {
                string key = string.Empty;
                if (TryGetKeyForPersonItem(personItem, out key))
                {
                    AddToCache(_uid_cache, key, uid);
                    AddToCache(_profile_url_cache, uid, profile_url);
                }
            }
        }

        /// <summary>
        /// The uid is the link between tables: key maps to uid, then uid maps to each URL. Because
        /// AddToCache keeps existing entries, a second call for the same key or uid leaves the
        /// earlier values in place.
        /// </summary>
        private void AddToCache(string key, string uid, string profile_url, string image_url)
        {
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(uid))
            {
                AddToCache(_uid_cache, key, uid);
                AddToCache(_profile_url_cache, uid, profile_url);
                AddToCache(_image_url_cache, uid, image_url);
            }
        }

        /// <summary>
        /// Reads the uid before deleting the key entry because the URL tables can only be reached
        /// through it. Because URLs are stored per uid, they are removed for every key that maps to
        /// the same uid. The searched flag is cleared too, which allows a new API lookup.
        /// </summary>
        private void RemoveFromCache(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                string uid = GetFromCache(_uid_cache, key) as string;

                RemoveFromCache(_uid_cache, key);
                RemoveFromCache(_profile_url_cache, uid);
                RemoveFromCache(_image_url_cache, uid);
                RemoveFromCache(_person_items_searched, key);
            }
        }

        /// <summary>
        /// Uses the node id's string form as the key. It expects a non-null personItem and returns
        /// false with an empty key when Node is null.
        /// </summary>
        bool TryGetKeyForPersonItem(PersonItem personItem, out string key)
        {
            key = string.Empty;
            bool retVal = false;
            if (personItem.Node != null)
            {
                key = personItem.Node.Id.ToString();
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Returns true only when the person has a Node and a non-empty uid is stored under its id.
        /// </summary>
        bool TryGetUid(PersonItem personItem, out string uid)
        {
            uid = string.Empty;
            bool retVal = false;
            string key = string.Empty;
            if (TryGetKeyForPersonItem(personItem, out key))
            {
                if (TryGetUid(key, out uid))
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns false for a missing key and also for a stored uid that is empty.
        /// </summary>
        bool TryGetUid(string key, out string uid)
        {
            uid = string.Empty;
            bool retVal = false;
            if (KeyInCache(_uid_cache, key))
            {
                uid = GetFromCache(_uid_cache, key) as string;
            }
            if (!string.IsNullOrEmpty(uid))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Two-step lookup: key to uid, then uid to image URL; both must be non-empty for true.
        /// </summary>
        bool TryGetImageUrlFromKey(string key, out string image_url)
        {
            image_url = string.Empty;
            bool retVal = false;
            string uid = string.Empty;
            if (TryGetUid(key, out uid))
            {
                if (KeyInCache(_image_url_cache, uid))
                {
                    image_url = GetFromCache(_image_url_cache, uid) as string;
                }

                if (!string.IsNullOrEmpty(image_url))
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Looks up the node id first, then the lower-cased name, which is how CacheConnections
        /// stores its entries. For example, a person with no Node but named "Ann Lee" is found
        /// through the key "ann lee".
        /// </summary>
        public bool TryGetCachedProfileUrl(PersonItem personItem, out string profile_url)
        {
            profile_url = string.Empty;
            bool retVal = false;

            // A null Node or Name gives no key, and that lookup is skipped.
            string key = personItem.Node != null ? personItem.Node.Id.ToString() : null;
            string name = personItem.Name;
            if (TryGetProfileUrlFromKey(key, out profile_url))
            {
                retVal = true;
            }
            else if (name != null && TryGetProfileUrlFromKey(name.ToLower(), out profile_url))
            {
                retVal = true;
            }

            return retVal;
        }

        bool TryGetProfileUrlFromKey(string key, out string profile_url)
        {
            profile_url = string.Empty;
            bool retVal = false;
            string uid = string.Empty;
            if (TryGetUid(key, out uid))
            {
                if (KeyInCache(_profile_url_cache, uid))
                {
                    profile_url = GetFromCache(_profile_url_cache, uid) as string;
                }

                if (!string.IsNullOrEmpty(profile_url))
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Looks up a name key such as those CacheConnections stores; case does not matter because
        /// every key is lower-cased.
        /// </summary>
        public bool TryGetCachedImageUrlFromName(string name, out string image_url)
        {
            image_url = string.Empty;
            bool retVal = false;

            if (TryGetImageUrlFromKey(name, out image_url))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// For the user, matched by email address ignoring case, it returns MyImageUrl without
        /// touching the tables. Otherwise it tries the node id and then the name, but only when
        /// Node is set. Any exception is logged and the method returns the result reached so far,
        /// usually false.
        /// </summary>
        public bool TryGetCachedImageUrl(PersonItem personItem, out string image_url)
        {
            image_url = string.Empty;
            bool retVal = false;
            try
            {
                if (personItem != null)
                {
                    if (!string.IsNullOrEmpty(MyImageUrl) && QueryUtilities.MyPersonItem != null &&
                           QueryUtilities.MyPersonItem.Address != null && personItem.Address != null &&
                           personItem.Address.ToLower().Equals(QueryUtilities.MyPersonItem.Address.ToLower()))
                    {
                        image_url = MyImageUrl;
                        retVal = true;
                    }
                    else if (personItem.Node != null)
                    {
                        string key = personItem.Node.Id.ToString();
                        string name = personItem.Name;
                        if (TryGetImageUrlFromKey(key, out image_url))
                        {
                            retVal = true;
                        }
                        else if (TryGetImageUrlFromKey(name, out image_url))
                        {
                            retVal = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.HandleAndReport(ex, ReportingMode.Log);
            }
            return retVal;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Treats a key that is not a non-empty string as absent. It lower-cases the key itself, so
        /// callers may pass mixed case.
        /// </summary>
        bool KeyInCache(Hashtable cache, object key)
        {
            bool retVal = false;
            string key_string = key as string;
            if (!string.IsNullOrEmpty(key_string))
            {
                key_string = key_string.ToLower();

                if (cache.ContainsKey(key_string))
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Takes the table's lock before the existence check, so two threads adding the same key
        /// cannot both reach Add. A null value or empty key is ignored.
        /// </summary>
        void AddToCache(Hashtable cache, string key, object value)
        {
            if (!string.IsNullOrEmpty(key) && value != null)
            {
                key = key.ToLower();
                lock (cache)
                {
                    if (!KeyInCache(cache, key))
                    {
                        cache.Add(key, value);
                    }
                }
            }
        }

        /// <summary>
        /// Removing an absent or empty key does nothing.
        /// </summary>
        void RemoveFromCache(Hashtable cache, string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                key = key.ToLower();
                lock (cache)
                {
                    if (KeyInCache(cache, key))
                    {
                        cache.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an empty key or a key that is not present, because a Hashtable indexer
        /// yields null for a missing key.
        /// </summary>
        object GetFromCache(Hashtable cache, string key)
        {
            object retVal = null;
            if (!string.IsNullOrEmpty(key))
            {
                key = key.ToLower();
                lock (cache)
                {
                    retVal = cache[key];
                }
            }
            return retVal;
        }

        /// <summary>
        /// Calls the API only when logged in and caches each connection under its name. Entries
        /// with an empty name are skipped, and AddToCache drops any with an empty uid.
        /// </summary>
        public void CacheConnections()
        {
            if (LinkedInApi.IsUserLoggedIn)
            {
                List<LinkedInPersonInfo> connections = LinkedInApi.GetConnectionsInfo();
                foreach (LinkedInPersonInfo connection in connections)
                {
                    if (!string.IsNullOrEmpty(connection.Name))
                    {
                        AddNameToCache(connection.Name, connection.Uid, connection.ProfileUrl, connection.ProfileImageUrl);
                    }
                }
            }
        }

        /// <summary>
        /// Runs as an initialization step and after Login, on a pool thread. When not logged in it
        /// still tries to cache the user's item with the stored values, which AddToCache skips if
        /// MyUid is empty.
        /// </summary>
        public void CacheSelf()
        {
            using (LogMethodInfoScope.Create())
            {
                if (IsUserLoggedIn)
                {
                    // don't call HandleAndReportExceptions here, just throw on exception, so the login can be canceled
                    MyProfileUrl = LinkedInApi.GetMyProfileUrl();
                    MyImageUrl = LinkedInApi.GetMyPicture();
                    MyUid = LinkedInApi.GetMyId();
                }

                if (QueryUtilities.MyPersonItem != null)
                {
                    AddPersonItemToCache(QueryUtilities.MyPersonItem, MyUid, MyProfileUrl, MyImageUrl);
                }
            }
        }

        /// <summary>
        /// The person is marked as searched before the API call, so a lookup that returns no uid,
        /// or throws, is not repeated for that key. The user is routed to CacheSelf because the
        /// user's details come from dedicated API calls rather than a name and organization search.
        /// </summary>
        public void CacheLinkedInInfoForPersonItem(PersonItem personItem)
        {
            using (LogMethodInfoScope.Create())
            {
                if (IsUserLoggedIn)
                {
                    if (!PersonPreviouslySearched(personItem) && !IsPersonCached(personItem))
                    {
                        AddToPersonItemsSearched(personItem);

                        if (IsSelf(personItem))
                        {
                            CacheSelf();
                        }
                        else
                        {
                            LinkedInPersonInfo linkedInInfo = LinkedInApi.GetPersonInfo(personItem.Name, personItem.OrganizationName);
                            // The post-increment logs the count before this call, so the first
                            // lookup logs 0.
                            LogUtilities.LogPersonImageInfo(string.Format("LinkedInManager.CacheLinkedInInfoForPersonItems: called LinkedIn API - GetId, session api hit count = {0}", _apiHitCount++));
                            if (linkedInInfo != null && !string.IsNullOrEmpty(linkedInInfo.Uid))
                            {
                                AddPersonItemToCache(personItem, linkedInInfo.Uid, linkedInInfo.ProfileUrl, linkedInInfo.ProfileImageUrl);
                                LogUtilities.LogPersonImageInfo(string.Format("LinkedInManager.CacheLinkedInInfoForPersonItems: cached LinkedIn info for {0}", personItem.Name));
                            }
                        }
                    }
                    else
                    {
                        LogUtilities.LogPersonImageInfo(string.Format("LinkedInManager.CacheLinkedInInfoForPersonItems: not searching LinkedIn for {0}, cached or previously searched with no result", personItem.Name));
                    }
                }
            }
        }
        #endregion

        #region Ctor
        /// <summary>
        /// Registers three initialization steps in order: the API must be initialized before
        /// CacheSelf and CacheConnections use it. If construction of LinkedInApi fails, the
        /// exception is reported and LinkedInApi stays null.
        /// </summary>
        public LinkedInManager(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _context = context;
                try
                {
                    LinkedInApi = new LinkedInApi();
                    LinkedInApi.LoggedInEvent += HandleLoggedInEvent;
                    context.InitializationManager.AddInitializationStep(new System.Action(LinkedInApi.Initialize));
                    context.InitializationManager.AddInitializationStep(new System.Action(CacheSelf));
                    context.InitializationManager.AddInitializationStep(new System.Action(CacheConnections));
                }
                catch (Exception ex)
                {
                    ExceptionHandler.HandleAndReport(ex);
                }
            }
        }

        /// <summary>
        /// Forwards the API's login event to the application's event dispatcher.
        /// </summary>
        void HandleLoggedInEvent(object sender, EventArgs e)
        {
            _context.EventDispatcher.NotifySocialMediaLoggedIn();
        }

        public LinkedInApi LinkedInApi
        {
            get { return _linkedInApi; }
            set { _linkedInApi = value; }
        }
        #endregion

        #region BlockMetadata
        /// <summary>
        /// Builds metadata from the 72-hour and 24-hour windows defined above.
        /// </summary>
        public BlockMetadata NewCacheMetadata()
        {
            return BlockMetadata.New(new TimeSpan(_cacheExpiredHours, 0, 0), new TimeSpan(_cacheExpiringSoonHours, 0, 0));
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// Only opens a logging scope; the API object and its event subscription are left in place,
        /// and the static tables keep their entries.
        /// </summary>
        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
            }
        }
        #endregion

        #region Login
        /// <summary>
        /// Returns true if user is logged in
        /// </summary>
        public bool IsUserLoggedIn
        {
            get { return LinkedInApi.IsUserLoggedIn; }
        }

        /// <summary>
        /// Creates a session from the given verifier and then caches the user's own info in the background
        /// </summary>
        public void Login(string verifier)
        {
            // Runs synchronously so that session errors reach the caller; the user's own details
            // are then fetched on the thread pool and are not ready when Login returns.
            CreateSession(verifier);
            ThreadPoolEx.QueueItem(new System.Action(CacheSelf));
        }

        void CreateSession(string verifier)
        {
            LinkedInApi.CreateSession(verifier);
        }

        /// <summary>
        /// Logs the user out of LinkedIn
        /// </summary>
        public bool Logout()
        {
            return LinkedInApi.Logout();
        }
        #endregion

        #region Query
        /// <summary>
        /// Compares email addresses ignoring case; returns false when either item or either address
        /// is null.
        /// </summary>
        public bool IsSelf(PersonItem personItem)
        {
            return personItem != null && QueryUtilities.MyPersonItem != null &&
                   personItem.Address != null && QueryUtilities.MyPersonItem.Address != null &&
                   personItem.Address.ToLower().Equals(QueryUtilities.MyPersonItem.Address.ToLower());
        }

        /// <summary>
        /// For the user, it returns only MyProfileUrl and never searches. For anyone else, it may
        /// make a blocking API call before reading the cache, and returns false when that search
        /// finds nothing.
        /// </summary>
        public bool TryGetProfileUrl(PersonItem personItem, out string profileUrl)
        {
            profileUrl = string.Empty;
            bool retVal = false;

            if (IsSelf(personItem))
            {
                if (!string.IsNullOrEmpty(MyProfileUrl))
                {
                    profileUrl = MyProfileUrl;
                    retVal = true;
                }
            }
            else
            {
                CacheLinkedInInfoForPersonItem(personItem);
                if (TryGetCachedProfileUrl(personItem, out profileUrl))
                {
                    retVal = true;
                }
            }

            return retVal;
        }
        #endregion

    }
}
