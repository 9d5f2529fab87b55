using System;
using System.Collections.Generic;
using DotNetOpenAuth.OAuth.ChannelElements;
using DotNetOpenAuth.OAuth.Messages;

namespace Priberex.Welvorix.LinkedIn
{
    /// <summary>
    /// Tracks OAuth tokens for Consumers (Syratix) and secrets.
    /// </summary>
    internal class LinkedInTokenManager : IConsumerTokenManager
    {
        #region Fields (1)

        /// <summary>
        /// Maps each request or access token to its secret. Storing under an existing token
        /// overwrites its secret, so one entry per token.
        /// </summary>
        private Dictionary<string, string> tokensAndSecrets = new Dictionary<string, string>();

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkedInTokenManager"/> class.
        /// </summary>
        internal LinkedInTokenManager() 
        {

        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Gets OAuth Consumer Key.
        /// </summary>
        public string ConsumerKey 
        { 
            get; 
            internal set; 
        }

        /// <summary>
        /// Gets OAuth Consumer Secret.
        /// </summary>
        public string ConsumerSecret 
        { 
            get; 
            internal set; 
        }

        #endregion Properties

        #region Methods (8)

        /// <summary>
        /// Gets the token's secret.
        /// </summary>
        /// <param name="consumerKey">Consumer Key.</param>
        /// <returns>Consumer Secret.</returns>
        public string GetConsumerSecret(string consumerKey)
        {
            // Only the single key set on this instance is recognized; any other key, including
            // null when ConsumerKey is unset, throws.
            if (consumerKey == this.ConsumerKey)
            {
                return this.ConsumerSecret;
            }
            else
            {
                throw new ArgumentException("Unrecognized consumer key.", "consumerKey");
            }
        }

        /// <summary>
        /// Gets the token secret for.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>Token Secret.</returns>
        public string GetTokenSecret(string token)
        {
            // Throws KeyNotFoundException for a token never stored or already removed, so a saved
            // session must be stored here before a signed call is made.
            return this.tokensAndSecrets[token];
        }

        /// <summary>
        /// Stores the new request token.
        /// </summary>
        /// <param name="request">Request.</param>
        /// <param name="response">Response.</param>
        public void StoreNewRequestToken(UnauthorizedTokenRequest request, ITokenSecretContainingMessage response)
        {
            // Keyed by the response token; the request itself is not consulted.
            this.tokensAndSecrets[response.Token] = response.TokenSecret;
        }

        /// <summary>
        /// Stores the new request token.
        /// </summary>
        /// <param name="accessToken">Access Token.</param>
        /// <param name="accessTokenSecret">Access Token Secret.</param>
        public void StoreNewRequestToken(string accessToken, string accessTokenSecret)
        {
            // Lets a restored session seed its access token and secret directly, without the
            // request-token exchange.
            this.tokensAndSecrets[accessToken] = accessTokenSecret;
        }

        /// <summary>
        /// Not supported by this consumer-side token manager.
        /// </summary>
        /// <param name="requestToken">Request Token.</param>
        /// <returns>Never returns.</returns>
        public bool IsRequestTokenAuthorized(string requestToken)
        {
            // Consumer-side only; the library must never call this on a consumer.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Expires the request and store its access token and access token secret.
        /// </summary>
        /// <param name="consumerKey">Consumer Key.</param>
        /// <param name="requestToken">Request Token.</param>
        /// <param name="accessToken">Access Token.</param>
        /// <param name="accessTokenSecret">Access Token Secret.</param>
        public void ExpireRequestTokenAndStoreNewAccessToken(string consumerKey, string requestToken, string accessToken, string accessTokenSecret)
        {
            // Removing the request token first keeps the map from growing with spent tokens.
            // Remove on an absent key just returns false, so repeating this call is harmless.
            this.tokensAndSecrets.Remove(requestToken);
            this.tokensAndSecrets[accessToken] = accessTokenSecret;
        }

        /// <summary>
        /// Not supported by this consumer-side token manager.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>Never returns.</returns>
        public TokenType GetTokenType(string token)
        {
            // Consumer-side only; the library must never call this on a consumer.
            throw new NotSupportedException();
        }

        #endregion Methods
    }
}
