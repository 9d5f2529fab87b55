/*
 * Keeps a Facebook access token for the Outlook user and caches each contact's Facebook uid,
 * profile URL and picture URL. The constructor registers two start-up steps: first restore and
 * check a token saved on disk, then fetch the user's own record and friends list. Callers look up
 * URLs by a contact's node id or name. On a miss, TryGetProfileUrl searches Graph by the contact's
 * email, and each contact is searched at most once. The caches are static Hashtables shared by
 * every instance, with lowercased keys: one maps a person key to a uid, and the other two map a
 * uid to a URL. Any response that contains "invalid_token" clears the token and queues deletion of
 * the saved session file.
 */
using System;
using Priberex.Merced.Outlook.Utilities;
using System.IO;
using Priberex.Merced.Outlook.Model;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using Priberex.Merced.Utilities;
using Priberex.Threading;
using Priberex.Merced.Core.Block;

namespace Priberex.Merced.Outlook.Core
{
    public class FacebookManager : IDisposable
    {
        /// <summary>
        /// Maps a lowercased person key (a node id string or a Facebook name) to a uid. A key that
        /// is already present is never overwritten, so the first uid stored wins.
        /// </summary>
        private static System.Collections.Hashtable _uid_cache = new System.Collections.Hashtable();
        /// <summary>
        /// Maps a lowercased uid to a picture URL. Entries are written once, like the other caches.
        /// </summary>
        private static System.Collections.Hashtable _image_url_cache = new System.Collections.Hashtable();
        /// <summary>
        /// Maps a lowercased uid to a profile URL. It is read by TryGetProfileUrlFromKey.
        /// </summary>
        private static System.Collections.Hashtable _profile_url_cache = new System.Collections.Hashtable();
        /// <summary>
        /// Holds the node-id keys of contacts already searched by email, each with the value true.
        /// A search that found no one is therefore not repeated.
        /// </summary>
        private static System.Collections.Hashtable _person_items_searched = new System.Collections.Hashtable();
        /// <summary>
        /// 168 hours is seven days. It is passed as the first TimeSpan to BlockMetadata.New in
        /// NewCacheMetadata.
        /// </summary>
        private const int _cacheExpiredHours = 168;  // 1 week
        /// <summary>
        /// 120 hours is five days. It is passed as the second TimeSpan in NewCacheMetadata.
        /// </summary>
        private const int _cacheExpiringSoonHours = 120;

        /// <summary>
        /// {0} takes APP_ID and {1} takes the redirect URI. CreateVerificationCodeRequestUrl fills
        /// them.
        /// </summary>
        private const string GET_VERIFICATION_CODE_URL = "https://graph.facebook.com/oauth/authorize?client_id={0}&scope=offline_access&redirect_uri={1}&type=user_agent&display=popup";
        /// <summary>
        /// {0} takes the app id, {1} the secret, {2} the verification code and {3} the redirect
        /// URI. CreateAuthTokenRequestUrl fills them.
        /// </summary>
        private const string GET_AUTH_TOKEN_URL = "https://graph.facebook.com/oauth/access_token?client_id={0}&client_secret={1}&code={2}&scope=offline_access&redirect_uri={3}&type=user_agent&display=popup";

        /// <summary>
        /// Used as redirect_uri in both authorization URLs. It is a public instance field, so
        /// callers can change it per instance.
        /// </summary>
        public string LOGIN_SUCCESS_URL = "http://www.facebook.com/connect/login_success.html";
        public string LOGIN_FAILURE_URL = "http://www.facebook.com/connect/login_failure.html";


        public const string APP_ID = "YOUR_FACEBOOK_APP_ID";
        public const string APP_KEY = "YOUR_FACEBOOK_APP_KEY";
        public const string APP_SECRET = "YOUR_FACEBOOK_APP_SECRET";
        public const string API_VERSION = "2";

        public const string SESSION_FILE_DIR = "Facebook"; 
        /// <summary>
        /// {0} takes the directory from EnsureAndGetLocalDirectoryName("Facebook") and {1} takes
        /// API_VERSION, giving "&lt;dir&gt;\facebook_session.2.bin". A different API_VERSION gives
        /// a different file name, so a file saved under the old name is no longer found. The file
        /// holds JSON text.
        /// </summary>
        public const string SESSION_FILE_NAME_TEMPLATE = "{0}\\facebook_session.{1}.bin";

        /// <summary>
        /// Makes saving, reading and deleting the session file mutually exclusive. These can run on
        /// the start-up step, on thread-pool work items and on caller threads.
        /// </summary>
        object            _sessionFileLock = new object();

        private ApplicationContext _context;
        /// <summary>
        /// Null or empty means logged out, as IsUserLoggedIn reads it.
        /// </summary>
        private string _authToken;

        /// <summary>
        /// The steps are added in this order because CacheFriendsAndSelf does nothing unless
        /// LoadAndVerifySavedSession has already set a token.
        /// </summary>
        public FacebookManager(ApplicationContext context)
        {
            using (LogMethodCheckPointScope loggingScope = LogMethodCheckPointScope.Create())
            {
                _context = context;

                try
                {
                    context.InitializationManager.AddInitializationStep(
                        new Action(LoadAndVerifySavedSession));
                    context.InitializationManager.AddInitializationStep(
                        new Action(CacheFriendsAndSelf));
                }
                catch(Exception ex)
                {
                    // A registration failure is reported and not rethrown. The instance still
                    // exists, but without its start-up steps.
                    ExceptionHandler.HandleAndReport(ex);
                }
            }
        }

        public void Dispose()
        {
            using (LogMethodCheckPointScope loggingScope = LogMethodCheckPointScope.Create())
            {
            }
        }

        public BlockMetadata NewCacheMetadata()
        {
            return BlockMetadata.New(new TimeSpan(_cacheExpiredHours, 0, 0), new TimeSpan(_cacheExpiringSoonHours, 0, 0));
        }

        /// <summary>
        /// Tries the caches first. On a miss, CacheFacebookInfoForPersonItem may make blocking web
        /// requests before the second lookup. Returns false if the search was skipped or found
        /// nothing.
        /// </summary>
        public bool TryGetProfileUrl(PersonItem personItem, out string url)
        {
            url = string.Empty;
            bool profileUrlFound = false;
            
            if(TryGetCachedProfileUrl(personItem, out url))
            {
                profileUrlFound = true;
            }
            else
            {
                CacheFacebookInfoForPersonItem(personItem);
                if(TryGetCachedProfileUrl(personItem, out url))
                {
                    profileUrlFound = true;
                }
            }
            return profileUrlFound;
        }

        /// <summary>
        /// Searches Graph users by email. Results are stored under personItem's node-id key rather
        /// than under the returned name.
        /// </summary>
        public FacebookManager.RequestInfo CacheUserInfoByEmail(string email, PersonItem personItem)
        {
            string url = string.Format("https://graph.facebook.com/search?q={0}&type=user&fields=id,name,link,picture&access_token={1}",
                                        email, AuthToken);
            return CacheUserInfo(url, personItem);
        }

        public FacebookManager.RequestInfo CacheSelfInfo()
        {
            string url = string.Format("https://graph.facebook.com/me?fields=id,name,link,picture&access_token={0}",
                                        AuthToken);
            // The user's own record is cached under the key of QueryUtilities.MyPersonItem.
            return CacheUserInfo(url, QueryUtilities.MyPersonItem);
        }

        public RequestInfo CacheFriendsInfo()
        {
            string url = string.Format("https://graph.facebook.com/me/friends?fields=id,name,link,picture&access_token={0}",
                                        AuthToken);
            // Passing null makes CacheUserInfo cache each friend under the friend's Facebook name.
            return CacheUserInfo(url, null);
        }

        /// <summary>
        /// Replaces every occurrence of token with "***" before logging. For example,
        /// "...access_token=abc" with token "abc" becomes "...access_token=***". Text comes back
        /// unchanged when either argument is null or empty.
        /// </summary>
        private static string MaskToken(string text, string token)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(token))
                return text;
            return text.Replace(token, "***");
        }

        /// <summary>
        /// Returns an empty RequestInfo when no token is set or the session is invalid. Otherwise
        /// it fetches url synchronously and scans the JSON token stream instead of deserializing
        /// it.
        /// </summary>
        private RequestInfo CacheUserInfo(string url, PersonItem personItem)
        {
            RequestInfo requestInfo = new RequestInfo();
            using (LogMethodInfoScope loggingScope = LogMethodInfoScope.Create())
            {
                if (IsUserLoggedIn)
                {
                    string data = WebUtilities.GetWebPageAsString(url);
                    // On "invalid_token" the session is dropped and nothing is parsed, so every
                    // field of the returned RequestInfo stays null.
                    if (CheckReturnedDataForInvalidSession(data))
                    {
                        OnInvalidSession();
                    }
                    else
                    {
                        requestInfo.RequestUrl = url;
                        requestInfo.ResponseData = data;
                        LogUtilities.LogPersonImageInfo("FacebookManager.CacheUserInfo: search url = " + MaskToken(url, AuthToken));
                        LogUtilities.LogPersonImageInfo("FacebookManager.CacheUserInfo: result = " + data);
                        TextReader tr = new StringReader(data);
                        Newtonsoft.Json.JsonReader jsonReader = new Newtonsoft.Json.JsonTextReader(tr);
                        string name = null;
                        string uid = null;
                        string profileUrl = null;
                        string imageUrl = null;
                        // Fields are matched by token value, not by JSON path. Whenever a token
                        // equals "id", "name", "link" or "picture", the next token is read as that
                        // field's value. Once all four are set, a record is stored and the fields
                        // reset, so a friends array yields one cache entry per friend.
                        while (jsonReader.Read())
                        {
                            if ((jsonReader.Value as string) == "id")
                            {
                                if (jsonReader.Read())
                                    uid = jsonReader.Value as string;
                            }
                            if ((jsonReader.Value as string) == "name")
                            {
                                if (jsonReader.Read())
                                    name = jsonReader.Value as string;
                            }
                            if ((jsonReader.Value as string) == "link")
                            {
                                if (jsonReader.Read())
                                    profileUrl = jsonReader.Value as string;
                            }
                            if ((jsonReader.Value as string) == "picture")
                            {
                                if (jsonReader.Read())
                                    imageUrl = jsonReader.Value as string;
                            }
                            // A record is stored only when all four fields are set. A partial
                            // record left at the end of the stream is dropped.
                            if (uid != null && name != null && profileUrl != null && imageUrl != null)
                            {
                                // now try to get the picture with the logo
                                string pictureWithLogoUrl = string.Empty;
                                // Costs one more web request per user. When a logo picture URL is
                                // found, it replaces the plain picture URL.
                                if (TryGetPictureWithLogoUrl(uid, out pictureWithLogoUrl))
                                {
                                    imageUrl = pictureWithLogoUrl;
                                }

                                LogUtilities.LogMethodInfo(string.Format("adding user to cache: friend_name=[{0}], uid=[{1}], profileUrl=[{2}], profileImageUrl=[{3}]", name, uid, profileUrl, imageUrl));
                                
                                // With a person item the record is keyed by its node id, otherwise
                                // by the name. Because adds never overwrite, when a search returns
                                // several users the first match keeps the person's key.
                                if(personItem != null)
                                    AddPersonItemToCache(personItem, uid, profileUrl, imageUrl);
                                else
                                    AddToCache(name, uid, profileUrl, imageUrl);
                                
                                // After the loop these hold only the last complete record.
                                requestInfo.Name = name;
                                requestInfo.Uid = uid;
                                requestInfo.ProfileUrl = profileUrl;
                                requestInfo.PictureUrl = imageUrl;


                                // Reset so that the next record's four fields are collected from
                                // scratch.
                                name = null;
                                uid = null;
                                profileUrl = null;
                                imageUrl = null;
                            }
                        }
                    }

                }
            }
            return requestInfo;
        }
        /// <summary>
        /// Sends an FQL query to the api.facebook.com method endpoint for the user's square picture
        /// with logo. Returns true once a token follows a "pic_square_with_logo" token, and the
        /// last such value wins. An invalid session returns false.
        /// </summary>
        bool TryGetPictureWithLogoUrl(string uid, out string pictureWithLogoUrl)
        {
            pictureWithLogoUrl = string.Empty;
            bool gotPictureWithLogoUrl = false;
            string fqlQuery = string.Format("Select pic_square_with_logo from user where uid = {0}", uid);
            string picSquareWithLogoUrl = string.Format(@"https://api.facebook.com/method/fql.query?query={0}&format=json&auth_token={1}", fqlQuery, AuthToken);
            string data = WebUtilities.GetWebPageAsString(picSquareWithLogoUrl);
            if (CheckReturnedDataForInvalidSession(data))
            {
                OnInvalidSession();
            }
            else
            {
                TextReader tr = new StringReader(data);
                Newtonsoft.Json.JsonReader jsonReader = new Newtonsoft.Json.JsonTextReader(tr);
                while (jsonReader.Read())
                {
                    if ((jsonReader.Value as string) == "pic_square_with_logo")
                    {
                        if (jsonReader.Read())
                        {
                            pictureWithLogoUrl = jsonReader.Value as string;
                            gotPictureWithLogoUrl = true;
                        }
                    }
                }
            }
            return gotPictureWithLogoUrl;
        }
        /// <summary>
        /// Returns the numeric id Graph reports for authToken. It returns 0 when the session is
        /// invalid, the id is missing or the id does not parse. Because it calls OnInvalidSession,
        /// rejecting a candidate token also clears the current AuthToken and queues deletion of the
        /// session file.
        /// </summary>
        long GetLoggedInUserId(string authToken)
        {
            using (LogMethodInfoScope loggingScope = LogMethodInfoScope.Create())
            {
                long uid = 0;
                string url = string.Format("https://graph.facebook.com/me?fields=id&access_token={0}", authToken);
                string data = WebUtilities.GetWebPageAsString(url);
                LogUtilities.LogPersonImageInfo("FacebookManager.CacheUserInfo: search url = " + MaskToken(url, authToken));
                LogUtilities.LogPersonImageInfo("FacebookManager.CacheUserInfo: result = " + data);
                if (CheckReturnedDataForInvalidSession(data))
                {
                    OnInvalidSession();
                }
                else
                {

                    TextReader tr = new StringReader(data);
                    // the resulting data should look like this: {"id":"<user id>"}
                    Newtonsoft.Json.JsonReader jsonReader = new Newtonsoft.Json.JsonTextReader(tr);
                    while (jsonReader.Read())
                    {
                        if ((jsonReader.Value as string) == "id")
                        {
                            if (jsonReader.Read())
                            {
                                string s = jsonReader.Value as string;
                                // long.TryParse leaves uid at 0 when the text is not a valid long.
                                if (!string.IsNullOrEmpty(s))
                                    long.TryParse(s, out uid);
                            }
                        }
                    }
                }
                return uid;
            }
        }

        /// <summary>
        /// A local check only: any non-empty token counts as logged in, with no network call.
        /// </summary>
        public bool IsUserLoggedIn
        {
            get
            {
                return !string.IsNullOrEmpty(AuthToken);
            }
        }
        /// <summary>
        /// Clears the token first, so any failure below leaves the user logged out. Checking the
        /// token costs one Graph request.
        /// </summary>
        public void LoadAndVerifySavedSession()
        {
            AuthToken = string.Empty;
            string authToken = string.Empty;
            if (TryLoadSavedAuthToken(out authToken) && IsValidAuthToken(authToken))
            {
                AuthToken = authToken;
            }
            else
            {
                // if the auth token is not valid, we need to delete the session file
                // or we fall in an infinite exception loop.  See PR 3238
                DeleteSavedSession();
            }
        }
        /// <summary>
        /// Matches the text anywhere in the response body, not a specific JSON field.
        /// </summary>
        private bool CheckReturnedDataForInvalidSession(string data)
        {
            return (data.Contains("invalid_token"));
        }
        /// <summary>
        /// The token is cleared at once, so later CacheUserInfo calls do nothing. File deletion is
        /// handed to the thread pool so the caller does not wait on file I/O.
        /// </summary>
        public void OnInvalidSession()
        {
            AuthToken = string.Empty;
            ThreadPoolEx.QueueItem(this.DeleteSavedSession);
            LogUtilities.LogMethodInfo("FacebookManager.OnInvalidSession called");
        }

        /// <summary>
        /// Each read makes a fresh Graph request. It returns 0 when logged out or when the token is
        /// rejected.
        /// </summary>
        public long LoggedInUserId
        {
            get { return GetLoggedInUserId(AuthToken); }
        }
        public string AuthToken
        {
            get { 
                
                    return _authToken; 

            }
            set 
            { 
                _authToken = value; 
            }
        }

        /// <summary>
        /// A token counts as valid when Graph returns a positive numeric id for it.
        /// </summary>
        bool IsValidAuthToken(string authToken)
        {
            using (LogMethodInfoScope loggingScope = LogMethodInfoScope.Create())
            {
                bool valid = false;
                long uid = GetLoggedInUserId(authToken);
                if (uid > 0)
                    valid = true;
                return valid;
            }
        }

        /// <summary>
        /// Formats with the invariant culture. Uri.EscapeUriString then escapes characters that are
        /// not allowed in a URI but leaves reserved ones such as "?", "&amp;", "=" and "/" as they
        /// are.
        /// </summary>
        public string CreateVerificationCodeRequestUrl()
        {
            return(Uri.EscapeUriString(
                string.Format(CultureInfo.InvariantCulture, GET_VERIFICATION_CODE_URL, APP_ID,
                LOGIN_SUCCESS_URL)));
        }

        /// <summary>
        /// verificationCode fills the code parameter. The result is escaped the same way as the
        /// verification URL.
        /// </summary>
        public string CreateAuthTokenRequestUrl(string verificationCode)
        {
            return (Uri.EscapeUriString(
                string.Format(CultureInfo.InvariantCulture, GET_AUTH_TOKEN_URL, APP_ID, APP_SECRET, verificationCode,
                LOGIN_SUCCESS_URL)));
        }
        /// <summary>
        /// A token that fails validation is ignored and nothing changes. On success the order
        /// matters: AuthToken is set before SaveAuthToken, which writes the property. Listeners get
        /// NotifySocialMediaLoggedIn here and again when the file is saved.
        /// </summary>
        public void Login(string authToken)
        {
            if (IsValidAuthToken(authToken))
            {
                AuthToken = authToken;
                _context.EventDispatcher.NotifySocialMediaLoggedIn();
                ThreadPoolEx.QueueItem(this.CacheFriendsAndSelf);
                SaveAuthToken(authToken);
            }
        }
        /// <summary>
        /// Deletes the saved file and clears the token, then reports the logged-out state. The
        /// static caches are kept.
        /// </summary>
        public bool Logout()
        {
            using (LogMethodInfoScope loggingScope = LogMethodInfoScope.Create())
            {
                DeleteSavedSession();
                AuthToken = string.Empty;
                return !IsUserLoggedIn;
            }
        }

        /// <summary>
        /// Writes the AuthToken property, not the argument, as {"auth_token": ...}, so AuthToken
        /// must be set first. A write failure is logged and swallowed, and then no notification is
        /// sent.
        /// </summary>
        void SaveAuthToken(string authToken)
        {
            using (LogMethodInfoScope loggingScope = LogMethodInfoScope.Create())
            {
                if(!string.IsNullOrEmpty(authToken))
                {
                    lock (_sessionFileLock)
                    {
                        IDictionary<string, object> session = new Dictionary<string, object>();
                        session.Add("auth_token", AuthToken);
                        try
                        {
                            string directory = FileUtilities.EnsureAndGetLocalDirectoryName(SESSION_FILE_DIR);
                            // File.Create replaces any existing session file.
                            Stream savedSessionFile = System.IO.File.Create(string.Format(@SESSION_FILE_NAME_TEMPLATE, directory, API_VERSION));
                            StreamWriter writer = new StreamWriter(savedSessionFile);
                            writer.Write(Newtonsoft.Json.JsonConvert.SerializeObject(session));
                            writer.Close();
                            _context.EventDispatcher.NotifySocialMediaLoggedIn();
                        }
                        catch (Exception)
                        {
                            LogUtilities.LogMethodInfo("FacebookManager.SaveSession: Exception serializing and writing saved session file");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false with an empty token when the file is missing or any step throws.
        /// EnsureAndGetLocalDirectoryName is called even when only reading.
        /// </summary>
        private bool TryLoadSavedAuthToken(out string authToken)
        {
            authToken = string.Empty;
            
            // User has just launched outlook. See if she has a session file saved and try to restore it, to save her from having to
            // login into facebook every time she starts outlook

            try
            {
                string directory = FileUtilities.EnsureAndGetLocalDirectoryName(SESSION_FILE_DIR);
                string fileName = string.Format(SESSION_FILE_NAME_TEMPLATE, directory, API_VERSION);
                if (System.IO.File.Exists(fileName))
                {
                    FileStream savedSessionFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    return TryLoadSavedAuthToken(out authToken, savedSessionFile);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Reads the whole stream and closes it. It returns true only when the JSON has an
        /// "auth_token" key, and the value is null if it is not a string. Parse errors are logged
        /// and give false.
        /// </summary>
        public bool TryLoadSavedAuthToken(out string authToken, FileStream savedSessionFile)
        {
            using (LogMethodInfoScope loggingScope = LogMethodInfoScope.Create())
            {
                bool loaded = false;
                authToken = string.Empty;
                try
                {
                    lock (_sessionFileLock)
                    {
                        StreamReader reader = new StreamReader(savedSessionFile);
                        IDictionary<string, object> session = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(reader.ReadToEnd());
                        savedSessionFile.Close();
                        if (session.ContainsKey("auth_token"))
                        {
                            authToken = session["auth_token"] as string;
                            loaded = true;
                        }
                    }
                }
                catch (Exception)
                {
                    LogUtilities.LogMethodInfo("FacebookManager.TryGetSavedAuthToken: Exception opening and deserializing saved session file");
                }
                return loaded;
            }
        }

        /// <summary>
        /// Also runs on the thread pool after OnInvalidSession. Only IOException is caught here.
        /// </summary>
        void DeleteSavedSession()
        {
            using (LogMethodInfoScope loggingScope = LogMethodInfoScope.Create())
            {
                string directory = FileUtilities.EnsureAndGetLocalDirectoryName(SESSION_FILE_DIR);
                string fileName = string.Format(SESSION_FILE_NAME_TEMPLATE, directory, API_VERSION);
                lock (_sessionFileLock)
                {
                    try
                    {
                        if (System.IO.File.Exists(fileName))
                        {
                            System.IO.File.Delete(fileName);
                            LogUtilities.LogMethodInfo(string.Format("Deleted session file [{0}]", fileName));
                        }
                    }
                    catch (IOException )
                    {
                        LogUtilities.LogMethodInfo("FacebookManager.DeleteSavedSession: IOException deleting saved session file");
                    }
                }
            }
        }

        /// <summary>
        /// Contacts without a node have no key and are never recorded.
        /// </summary>
        public void AddToPersonItemsSearched(PersonItem personItem)
        {
            string key = string.Empty;
            if (TryGetKeyForPersonItem(personItem, out key))
            {
                AddToCache(_person_items_searched, key, true);
            }
        }

        /// <summary>
        /// False for contacts without a node, so those are searched every time.
        /// </summary>
        public bool PersonPreviouslySearched(PersonItem personItem)
        {
            string key = string.Empty;
            return TryGetKeyForPersonItem(personItem, out key) && KeyInCache(_person_items_searched, key);
        }
        /// <summary>
        /// Runs as a start-up step and is queued again after Login. It caches the user's own record
        /// before the friends.
        /// </summary>
        void CacheFriendsAndSelf()
        {
            if (IsUserLoggedIn)
            {
                CacheSelfInfo();
                CacheFriendsInfo();
            }
        }
        /// <summary>
        /// Checks only the node-id key, not the name, so a friend cached by name does not count.
        /// </summary>
        bool IsPersonCached(PersonItem personItem)
        {
            string uid = string.Empty;
            return TryGetUid(personItem, out uid);
        }
        public void AddPersonItemToCache(PersonItem personItem, string uid, string profile_url, string image_url)
        {
            string key = string.Empty;
            if (TryGetKeyForPersonItem(personItem, out key))
            {
                AddToCache(key, uid, profile_url, image_url);
            }
        }

        /// <summary>
        /// Also clears the searched flag, so the next lookup searches by email again.
        /// </summary>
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
        /// All four values must be non-empty, or nothing is stored. The uid-to-URL entries keep
        /// whatever URLs were cached first for that uid.
        /// </summary>
        void AddToCache(string key, string uid, string profile_url, string image_url)
        {
            if (!string.IsNullOrEmpty(key) &&
                !string.IsNullOrEmpty(uid) &&
                !string.IsNullOrEmpty(profile_url) &&
                !string.IsNullOrEmpty(image_url))
            {
                AddToCache(_uid_cache, key, uid);
                AddToCache(_profile_url_cache, uid, profile_url);
                AddToCache(_image_url_cache, uid, image_url);
            }

        }
        /// <summary>
        /// Reads the uid before removing the key mapping, because the URL entries are keyed by uid.
        /// Other keys that map to the same uid stay, but they no longer resolve to a URL.
        /// </summary>
        void RemoveFromCache(string key)
        {
            if(!string.IsNullOrEmpty(key))
            {
                string uidToRemove = GetFromCache(_uid_cache, key) as string;
                RemoveFromCache(_uid_cache, key);
                RemoveFromCache(_profile_url_cache, uidToRemove);
                RemoveFromCache(_image_url_cache, uidToRemove);
                RemoveFromCache(_person_items_searched, key);
            }
        }
        /// <summary>
        /// The key is the string form of the node's Id. Contacts without a node get no key.
        /// </summary>
        bool TryGetKeyForPersonItem(PersonItem personItem, out string key)
        {
            key = string.Empty;
            bool found = false;
            if(personItem.Node != null)
            {
                key = personItem.Node.Id.ToString();
                found = true;
            }
            return found;
        }
        bool TryGetUid(PersonItem personItem, out string uid)
        {
            uid = string.Empty;
            bool found = false;
            string key = string.Empty;
            if (TryGetKeyForPersonItem(personItem, out key))
            {
                if(TryGetUid(key, out uid))
                {
                    found = true;
                }
            }
            return found;
        }
        /// <summary>
        /// Found only when the stored uid is a non-empty string.
        /// </summary>
        bool TryGetUid(string key, out string uid)
        {
            uid = string.Empty;
            bool found = false;
            if(KeyInCache(_uid_cache, key))
            {
                uid = GetFromCache(_uid_cache, key) as string;
            }
            if(!string.IsNullOrEmpty(uid))
            {
                found = true;
            }
            return found;
        }
        bool TryGetImageUrlFromKey(string key, out string image_url)
        {
            image_url = string.Empty;
            bool found = false;
            string uid = string.Empty;
            if(TryGetUid(key, out uid))
            {
                if(KeyInCache(_image_url_cache, uid))
                {
                    image_url = GetFromCache(_image_url_cache, uid) as string;
                }
                if(!string.IsNullOrEmpty(image_url))
                {
                    found = true;
                }
            }
            return found;
        }
        /// <summary>
        /// Tries the node-id key first, then the contact's Name. The name lookup finds friends
        /// cached by name, matched without regard to case because keys are lowercased.
        /// </summary>
        public bool TryGetCachedProfileUrl(PersonItem personItem, out string profile_url)
        {
            profile_url = string.Empty;
            bool found = false;
            if (personItem != null && personItem.Node != null)
            {
                string key = personItem.Node.Id.ToString();
                string name = personItem.Name;
                if (TryGetProfileUrlFromKey(key, out profile_url))
                {
                    found = true;
                }
                else if (TryGetProfileUrlFromKey(name, out profile_url))
                {
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Resolves key to a uid, then the uid to a profile URL. Both steps must give non-empty
        /// strings.
        /// </summary>
        bool TryGetProfileUrlFromKey(string key, out string profile_url)
        {
            profile_url = string.Empty;
            bool found = false;
            string uid = string.Empty;
            if (TryGetUid(key, out uid))
            {
                if (KeyInCache(_profile_url_cache, uid))
                {
                    profile_url = GetFromCache(_profile_url_cache, uid) as string;
                }
                if (!string.IsNullOrEmpty(profile_url))
                {
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Looks up a key that is used directly as a name, such as friends cached from the friends
        /// list.
        /// </summary>
        public bool TryGetCachedImageUrlFromName(string name, out string image_url)
        {
            image_url = string.Empty;
            bool found = false;
            if (TryGetImageUrlFromKey(name, out image_url))
            {
                found = true;
            }
            return found;
        }

        /// <summary>
        /// Same two-step order as TryGetCachedProfileUrl: the node id first, then the name.
        /// </summary>
        public bool TryGetCachedImageUrl(PersonItem personItem, out string image_url)
        {
            image_url = string.Empty;
            bool found = false;
            if (personItem != null && personItem.Node != null)
            {
                string key = personItem.Node.Id.ToString();
                string name = personItem.Name;
                if (TryGetImageUrlFromKey(key, out image_url))
                {
                    found = true;
                }
                else if (TryGetImageUrlFromKey(name, out image_url))
                {
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Lowercases with the current culture to match how keys were stored. Null, empty or
        /// non-string keys give false.
        /// </summary>
        bool KeyInCache(Hashtable cache, object key)
        {
            bool inCache = false;
            string s = key as string;
            if (!string.IsNullOrEmpty(s))
            {
                s = s.ToLower();
                if (cache.ContainsKey(s))
                {
                    inCache = true;
                }
            }
            return inCache;
        }
        /// <summary>
        /// First write wins. Hashtable.Add throws on a duplicate key, and the check avoids that.
        /// The lock is per table.
        /// </summary>
        void AddToCache(Hashtable cache, string key, object value)
        {
            if (!string.IsNullOrEmpty(key) &&
                value != null)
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
        void RemoveFromCache(Hashtable cache, string key)
        {
            if(!string.IsNullOrEmpty(key))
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
        /// A missing key gives null from the Hashtable indexer.
        /// </summary>
        object GetFromCache(Hashtable cache, string key)
        {
            object returnValue = null;
            if(!string.IsNullOrEmpty(key))
            {
                key = key.ToLower();
                lock (cache)
                {
                    returnValue = cache[key];
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Searches only when the contact has no cached uid, has not been searched before and has
        /// an email. The contact is marked as searched even if nothing was found, so a miss is not
        /// retried until RemovePersonItemFromCache.
        /// </summary>
        public void CacheFacebookInfoForPersonItem(PersonItem personItem)
        {
            using (LogMethodInfoScope LogEvent = LogMethodInfoScope.Create())
            {
                string email = personItem.NormalizedAddress;
                if (!IsPersonCached(personItem) && !PersonPreviouslySearched(personItem) && !string.IsNullOrEmpty(email))
                {
                    CacheUserInfoByEmail(email, personItem);
                    AddToPersonItemsSearched(personItem);
                }
                else
                {
                    LogUtilities.LogPersonImageInfo(string.Format("FacebookManager.CacheFacebookInfoForPersonItemsByEmail: not searching Facebook for {0}, cached or previously search with no result", email));
                }
            }
        }
        /// <summary>
        /// Returned by the Cache methods. It carries the request URL (which includes the token),
        /// the raw response and the last complete record parsed. Every field is null when nothing
        /// was parsed.
        /// </summary>
        public class RequestInfo
        {
            private string _requestUrl;
            private string _responseData;
            private string _uid;
            private string _name;
            private string _pictureUrl;
            private string _profileUrl;

            public string RequestUrl
            {
                get { return _requestUrl; }
                set { _requestUrl = value; }
            }
            public string ResponseData
            {
                get { return _responseData; }
                set { _responseData = value; }
            }
            public string Uid
            {
                get { return _uid; }
                set { _uid = value; }
            }
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string PictureUrl
            {
                get { return _pictureUrl; }
                set { _pictureUrl = value; }
            }
            public string ProfileUrl
            {
                get { return _profileUrl; }
                set { _profileUrl = value; }
            }
        }
    }
}
