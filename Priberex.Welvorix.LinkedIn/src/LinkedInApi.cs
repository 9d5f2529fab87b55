using System;
using System.Collections.Generic;
using System.IO;
using DotNetOpenAuth.OAuth;
using DotNetOpenAuth.OAuth.Messages;
using DotNetOpenAuth.OAuth.ChannelElements;
using System.Web;
using Priberex.Merced.Utilities;
using System.Xml;
using System.Xml.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace Priberex.Welvorix.LinkedIn
{
    /// <summary>
    /// Provides a wrapper to the LinkedIn API over OAuth.
    /// 
    /// The LinkedInApi class provides consumers with a management for LinkedIn login and API sessions. The session is
    /// persisted locally so that consumers need only login again when a nonexistant or expired session is detected.
    /// </summary>
    public class LinkedInApi
    {
        public const string APP_KEY = "YOUR_LINKEDIN_APP_KEY";
        public const string APP_SECRET = "YOUR_LINKEDIN_APP_SECRET";

        const string DefaultAuthCallbackUri      = @"http://auth.example/LinkedInSuccess.html";
        /// <summary>
        /// Property key looked up through StateManager; a non-empty stored value overrides the
        /// default callback.
        /// </summary>
        const string AuthCallbackUriKeyName      = @"_Debug.LinkedIn.AuthCallbackUri";

        /// <summary>
        /// The API defines the "version" of the protcol for management of logins, sessions, API requests and responses.
        /// This API version must be incremented for protocol (not just product) changes.
        /// </summary>
        public const string API_VERSION = "2";

        // the location of files this API will read/write
        public const string SESSION_FILE_DIR = "LinkedIn";

        // the actual session file name format for each user
        public const string SESSION_FILE_NAME_TEMPLATE = @"linkedIn_session.{0}.bin";

        /// <summary>
        /// Created lazily by Consumer; stays null if construction throws IsolatedStorageException.
        /// </summary>
        private DotNetOpenAuth.OAuth.DesktopConsumer _consumer;
        private LinkedInTokenManager _tokenManager;
        private string _authCallbackUri;

        /// <summary>
        /// Set by Initialize; empty until then, so session I/O before Initialize has no path to
        /// use.
        /// </summary>
        public string _linkedInFolder;        // the user's local Syratix data folder
        public string _sessionFilePath;       // path to the session file for the current user

        public event System.EventHandler<System.EventArgs> LoggedInEvent; // event that gets fired when login is complete

        private string _loggedInUserId      = string.Empty;    // the logged in user's unique ID
        private string _loggedInUserProfileUrl = string.Empty; // the logged in user's LinkedIn profile Url

        /// <summary>
        /// Serializes reads, writes and deletes of the session file within this instance.
        /// </summary>
        private object _sessionFileLock = new Object();        // a lock for session file I/O operations

        public LinkedInApi()
        {
        }

        /// <summary>
        /// Call this function to setup the manager for use.  It is expected that
        /// this function be called once within the WELVORIX platform deployment lifetime.
        /// This function loads and parses existing session data.
        /// </summary>
        public void Initialize()
        {
            // Path, API version and callback must be resolved before TryGetSavedSession, which
            // reads _sessionFilePath.
            _linkedInFolder = FileUtilities.EnsureAndGetLocalDirectoryName(LinkedInApi.SESSION_FILE_DIR);

            // With API_VERSION "2" the file is linkedIn_session.2.bin inside the LinkedIn folder,
            // so a version bump ignores older session files.
            _sessionFilePath = Path.Combine(_linkedInFolder,
                                  string.Format(LinkedInApi.SESSION_FILE_NAME_TEMPLATE, LinkedInApi.API_VERSION));

            var stateManager = new StateManager();
			var databaseAuthCallbackUri = stateManager.GetPropertyValue(AuthCallbackUriKeyName) as string;
            // Null or empty from the store both fall back to the default callback.
            _authCallbackUri = string.IsNullOrEmpty(databaseAuthCallbackUri) ? DefaultAuthCallbackUri : databaseAuthCallbackUri;

            // May raise LoggedInEvent during Initialize, so handlers should be attached
            // beforehand.
            TryGetSavedSession();
        }

        public DotNetOpenAuth.OAuth.DesktopConsumer Consumer
        {
            get
            {
                // A failed construction leaves _consumer null and is retried on the next access.
                // Callers must handle a null return.
                if (_consumer == null)
                {
                    try
                    {
                        _consumer = new DotNetOpenAuth.OAuth.DesktopConsumer(LinkedInConsumer.ServiceDescription, TokenManager);
                    }
                    catch (System.IO.IsolatedStorage.IsolatedStorageException)
                    {
                        // Swallowed and logged; the getter then returns null.
                        LogUtilities.LogPersonImageInfo("DotNetOpenAuth.OAuth.DesktopConsumer threw IsolatedStorageException");
                    }
                }
                return _consumer;
            }
            set
            {
                _consumer = value;
            }
        }

        public LinkedInPersonInfo GetPersonInfo(string name, string companyName)
        {
            return LinkedInConsumer.GetPersonInfo(Consumer, this.LinkedInAccessToken, name, companyName);
        }

        public List<LinkedInPersonInfo> GetConnectionsInfo()
        {
            return LinkedInConsumer.GetConnectionsInfo(Consumer, this.LinkedInAccessToken);
        }

        public string GetProfileUrl(string uid)
        {
            return LinkedInConsumer.GetProfileUrl(Consumer, this.LinkedInAccessToken, uid);
        }

        public string GetPictureUrl(string uid)
        {
            return LinkedInConsumer.GetPictureUrl(Consumer, this.LinkedInAccessToken, uid);
        }

        public string GetMyProfileUrl()
        {
            return LinkedInConsumer.GetMyProfileUrl(Consumer, this.LinkedInAccessToken);
        }

        public string GetMyPicture()
        {
            return LinkedInConsumer.GetMyPicture(Consumer, this.LinkedInAccessToken);
        }

        public string GetMyId()
        {
            return LinkedInConsumer.GetMyId(Consumer, this.LinkedInAccessToken);
        }

        /// <summary>
        /// Tells whether a user is currently logged in and we have their user ID.
        /// </summary>
        public bool IsUserLoggedIn { get { return (!string.IsNullOrEmpty(this.LinkedInAccessToken) &&
                                                    !string.IsNullOrEmpty(this.LoggedInUserId)); } }
        
        /// <summary>
        /// Get the logged in user's LinkedIn id.
        /// </summary>
        public string LoggedInUserId 
        { 
            get 
            {
                // Cached after the first non-empty result; an empty result triggers a fresh
                // network call on every read.
                if (string.IsNullOrEmpty(_loggedInUserId) && Consumer != null)
                {
                    _loggedInUserId = LinkedInConsumer.GetMyId(Consumer, this.LinkedInAccessToken);
                }
                return _loggedInUserId; 
            }
            set
            {
                _loggedInUserId = value;
            }
        }

        /// <summary>
        /// Get the logged in user's LinkedIn profile Url.
        /// </summary>
        public string LoggedInUserProfileUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_loggedInUserProfileUrl) && Consumer != null)
                {
                    // Reads LoggedInUserId first, so a cold call can make two service requests.
                    _loggedInUserProfileUrl = LinkedInConsumer.GetProfileUrl(Consumer, this.LinkedInAccessToken, LoggedInUserId);
                }
                return _loggedInUserProfileUrl;
            }
            set
            {
                _loggedInUserProfileUrl = value;
            }
        }

        #region LinkedIn Methods

        private string _linkedInAccessToken;

        public string LinkedInAccessToken
        {
            get { return _linkedInAccessToken; }
            set { _linkedInAccessToken = value; }
        }

        private Boolean IsValidTokenManager(LinkedInTokenManager tokenManager)
        {
            return ((tokenManager != null) &&
                    (!String.IsNullOrEmpty(tokenManager.ConsumerKey)) &&
                    (!String.IsNullOrEmpty(tokenManager.ConsumerSecret)));
        }

        private LinkedInTokenManager TokenManager
        {
            get 
            {
                // Rebuilt whenever key or secret is missing; a rebuild starts with an empty token
                // map, dropping any stored tokens.
                if (!IsValidTokenManager(_tokenManager))
                {
                    _tokenManager = new LinkedInTokenManager();
                    _tokenManager.ConsumerKey = LinkedInApi.APP_KEY;
                    _tokenManager.ConsumerSecret = LinkedInApi.APP_SECRET;
                }
                return _tokenManager; 
            }
            set { _tokenManager = value; }
        }

        private string _requestToken;

        public string RequestToken
        {
            get { return _requestToken; }
            set { _requestToken = value; }
        }

        /// <summary>
        /// Returns false instead of throwing; the exception goes out through loginUriException and
        /// loginUri stays null.
        /// </summary>
        public bool TryGetLoginUri(out Uri loginUri, out Exception loginUriException)
        {
            bool success = false;

            loginUri              = null;
            loginUriException     = null;
            try
            {
                IDictionary<string, string> extraParameters = new Dictionary<string, string>();
                // Passes the callback with the request so the service redirects there with
                // oauth_verifier after authorization.
                extraParameters.Add("oauth_callback", _authCallbackUri);

                string tempRequestToken      = string.Empty;
                loginUri      = this.Consumer.RequestUserAuthorization(extraParameters, null, out tempRequestToken);
                // Kept because CreateSession must exchange this same request token together with
                // the verifier.
                this.RequestToken = tempRequestToken;
                success       = true;
            }
            catch (System.Exception exception)
            {
                loginUriException = exception;
            }
            return success;
        }

        public void CreateSession(string verifier)
        {
            // With no consumer this does nothing, leaving the access token unchanged and no
            // session saved.
            if (Consumer != null)
            {
                AuthorizedTokenResponse accessTokenResponse = this.Consumer.ProcessUserAuthorization(this.RequestToken, verifier);
                this.LinkedInAccessToken = accessTokenResponse.AccessToken;

                // The library stores the new access token secret in the token manager during the
                // exchange, so it is read back from there for saving.
                var tokenSecret = this.Consumer.TokenManager.GetTokenSecret(this.LinkedInAccessToken);
                SaveSession(this.LinkedInAccessToken, tokenSecret);
            }
        }

        /////////////////////////////////////////
        // Session Initialization and Serialization

        /// <summary>
        /// Attempts to load any pre-existing sessions.  Note that these session's can have expired, so you might want to
        /// test them after these calls.
        /// </summary>
        /// <returns>TRUE if found old session; otherwise, FALSE.</returns>
        private bool TryGetSavedSession()
        {
            // False when the file is absent, so a first run reports no session without logging an
            // error.
            return (File.Exists(_sessionFilePath) && this.TryGetSavedSession(_sessionFilePath));
        }

        /// <summary>
        /// Try to get a saved session.
        /// </summary>
        /// <param name="sessionFilePath">The path to the session file.</param>
        /// <returns>True if found session; otherwise, false.</returns>
        public bool TryGetSavedSession(string sessionFilePath)
        {
            bool bSuccess = false;

            using (LogMethodInfoScope.Create())
            {
                // Check if this user has an existing session
                if (File.Exists(sessionFilePath))
                {
                    // load the session file
                    try
                    {
                         lock (_sessionFileLock)
                        {
                            // Closed by hand, so an exception in ReadSessionInfo leaves the stream
                            // open until finalization; the outer catch still returns false.
                            FileStream fs = new FileStream(sessionFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                            // process the session file
                            IDictionary<string, System.Object> sessionInfo = ReadSessionInfo(fs);
                            fs.Close();

                            // Both entries are required; a file lacking either is ignored and
                            // bSuccess stays false.
                            if ((sessionInfo != null) && sessionInfo.ContainsKey("session_key") && sessionInfo.ContainsKey("secret"))
                            {
                                this.LinkedInAccessToken = sessionInfo["session_key"] as string;
                                string tokenSecret = sessionInfo["secret"] as string;

                                // A fresh manager replaces the current one, discarding any tokens
                                // it held, so only the restored access token is known.
                                var tokenManager = new LinkedInTokenManager();
                                tokenManager.ConsumerKey = APP_KEY;
                                tokenManager.ConsumerSecret = APP_SECRET;
                                tokenManager.StoreNewRequestToken(this.LinkedInAccessToken, tokenSecret);
                                TokenManager = tokenManager;

                                bSuccess = true;

                                // Raised inside the lock; a handler that saves or deletes the
                                // session on another thread would block until this returns.
                                FireLoggedInEvent();
                            }
                        }
                    }
                    catch (System.Exception )
                    {
                        LogUtilities.LogMethodInfo("LinkedInManager.TryGetSavedSession: Exception opening and deserializing saved session file");
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Save the linked in session.
        /// </summary>
        /// <param name="accessToken">Access Token.</param>
        /// <param name="accessTokenSecret">Access Token Secret.</param>
        private void SaveSession(string accessToken, string accessTokenSecret)
        {
            using (LogMethodInfoScope.Create())
            {
                lock (_sessionFileLock)
                {
                    try
                    {
                        // A null or empty token or secret writes nothing and raises no event.
                        if (!String.IsNullOrEmpty(accessToken) && !String.IsNullOrEmpty(accessTokenSecret))
                        {
                            IDictionary<string, System.Object> sessionInfo = new Dictionary<string, System.Object>();
                            sessionInfo.Add("session_key", accessToken);
                            sessionInfo.Add("secret", accessTokenSecret);

                            // File.Create truncates an existing file, so a failed write can leave
                            // an empty or partial session that the next load rejects.
                            Stream writer = File.Create(_sessionFilePath);
                            WriteSessionInfo(writer, sessionInfo);
                            writer.Close();

                            FireLoggedInEvent();
                        }
                    }
                    catch (System.Exception)
                    {
                        LogUtilities.LogMethodInfo("LinkedInManager.SaveSession: Exception serializing and writing saved session file");
                    }
                }
            }
        }

        /// <summary>
        /// Reads the session entries from a session file stream.
        /// </summary>
        /// <param name="stream">The session file stream.</param>
        /// <returns>The session entries.</returns>
        private static IDictionary<string, System.Object> ReadSessionInfo(Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are prohibited and external resolution is off, so the session file cannot pull
            // in outside content while loading.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;

            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                XElement root = XElement.Load(reader);
                IDictionary<string, System.Object> sessionInfo = new Dictionary<string, System.Object>();
                foreach (XElement entry in root.Elements("entry"))
                {
                    XAttribute key = entry.Attribute("key");
                    if (key != null)
                    {
                        // Entries without a key attribute are skipped; a repeated key keeps its
                        // last value.
                        sessionInfo[key.Value] = entry.Value;
                    }
                }
                return sessionInfo;
            }
        }

        /// <summary>
        /// Writes the session entries to a session file stream.
        /// </summary>
        /// <param name="stream">The session file stream.</param>
        /// <param name="sessionInfo">The session entries.</param>
        private static void WriteSessionInfo(Stream stream, IDictionary<string, System.Object> sessionInfo)
        {
            XElement root = new XElement("session");
            foreach (KeyValuePair<string, System.Object> item in sessionInfo)
            {
                // Values are written as element text, so ReadSessionInfo returns them as strings
                // whatever type went in.
                root.Add(new XElement("entry", new XAttribute("key", item.Key), item.Value));
            }
            root.Save(stream);
        }

        public void FireLoggedInEvent()
        {
            if (this.LoggedInEvent != null)
            {
                this.LoggedInEvent(this, new System.EventArgs());
            }
        }

        private void DeleteSavedSession()
        {
            using (LogMethodInfoScope.Create())
            {
                lock (_sessionFileLock)
                {
                    try
                    {
                        // Only IOException is caught; access errors still reach the caller.
                        if (File.Exists(_sessionFilePath))
                        {
                            File.Delete(_sessionFilePath);
                            LogUtilities.LogMethodInfo(string.Format("Deleted session file [{0}]", _sessionFilePath));
                        }
                    }
                    catch (System.IO.IOException )
                    {
                        LogUtilities.LogMethodInfo("LinkedInManager.DeleteSavedSession: IOException deleting saved session file");
                    }
                }
            }
        }

        /// <summary>
        /// Logs the user out by deleting the saved session and clearing the user ID and access token.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool Logout()
        {
            using (LogMethodInfoScope.Create())
            {
                DeleteSavedSession();
                // Clearing the id makes IsUserLoggedIn false even though the token manager still
                // holds the old secret.
                this.LoggedInUserId      = string.Empty;
                this.LoggedInUserProfileUrl = string.Empty;
                this.LinkedInAccessToken = string.Empty;

                return true;
            }
        }
        #endregion

    }


    /// <summary>
    /// The type that holds information about a LinkedIn person object.
    /// </summary>
    public class LinkedInPersonInfo
    {
        string _requestUrl              = string.Empty;
        string _responseData            = string.Empty;
        string _name                    = string.Empty;
        string _uid                     = string.Empty;
        string _profileImageUrl         = string.Empty;
        string _profileUrl              = string.Empty;

        public LinkedInPersonInfo(string name, string uid, string profileImageUrl, string profileUrl)
        {
            _name                               = name;
            _uid                                = uid;
            _profileImageUrl                    = profileImageUrl;
            _profileUrl                         = profileUrl;
        }

        public LinkedInPersonInfo(string name, string uid, string profileImageUrl, string profileUrl, string requestUrl, string responseData)
        {
            _name                               = name;
            _uid                                = uid;
            _profileImageUrl                    = profileImageUrl;
            _profileUrl                         = profileUrl;
            _requestUrl                         = requestUrl;
            _responseData                       = responseData;
        }

        public LinkedInPersonInfo(string requestUrl, string responseData)
        {
            _requestUrl                         = requestUrl;
            _responseData                       = responseData;
        }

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

        public string Name
        {
            get { return _name; }
        }

        public string Uid
        {
            get { return _uid; }
        }

        public string ProfileImageUrl
        {
            get { return _profileImageUrl; }
        }

        public string ProfileUrl
        {
            get { return _profileUrl; }
        }
    }
}
