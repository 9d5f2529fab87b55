// Stand-in for DotNetOpenAuth.OAuth (not served): an OAuth 1.0a consumer that signs its requests
// with HMAC-SHA1, sends them over HTTP and keeps its tokens in the consumer's token manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using DotNetOpenAuth.Messaging;
using DotNetOpenAuth.OAuth.ChannelElements;
using DotNetOpenAuth.OAuth.Messages;

namespace DotNetOpenAuth.OAuth
{
    public class ServiceProviderDescription
    {
        public MessageReceivingEndpoint RequestTokenEndpoint { get; set; }
        public MessageReceivingEndpoint UserAuthorizationEndpoint { get; set; }
        public MessageReceivingEndpoint AccessTokenEndpoint { get; set; }
        public ITamperProtectionChannelBindingElement[] TamperProtectionElements { get; set; }
    }

    public class ConsumerBase
    {
        public ConsumerBase(ServiceProviderDescription serviceDescription, IConsumerTokenManager tokenManager)
        {
            ServiceProvider = serviceDescription;
            TokenManager = tokenManager;
        }

        public ServiceProviderDescription ServiceProvider { get; private set; }

        public IConsumerTokenManager TokenManager { get; private set; }

        /// <summary>
        /// Signs a request for the endpoint with the access token and its secret, sends it and
        /// returns the answer; an HTTP failure is a ProtocolException.
        /// </summary>
        public IncomingWebResponse PrepareAuthorizedRequestAndSend(MessageReceivingEndpoint endpoint, string accessToken)
        {
            return new IncomingWebResponse(Send(endpoint, accessToken, TokenManager.GetTokenSecret(accessToken), null));
        }

        internal string Send(MessageReceivingEndpoint endpoint, string token, string tokenSecret, IDictionary<string, string> extra)
        {
            var parameters = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "oauth_consumer_key", TokenManager.ConsumerKey },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString() },
                { "oauth_version", "1.0" },
            };
            if (!string.IsNullOrEmpty(token))
                parameters["oauth_token"] = token;
            if (extra != null)
                foreach (var pair in extra)
                    parameters[pair.Key] = pair.Value;

            var uri = endpoint.Location;
            var signed = new SortedDictionary<string, string>(parameters, StringComparer.Ordinal);
            var query = HttpUtility.ParseQueryString(uri.Query);
            foreach (string key in query.AllKeys.Where(k => k != null))
                signed[key] = query[key];
            bool post = (endpoint.AllowedMethods & HttpDeliveryMethods.PostRequest) != 0;
            string baseUri = uri.GetLeftPart(UriPartial.Path);
            string baseString = (post ? "POST" : "GET") + "&" + Encode(baseUri) + "&"
                + Encode(string.Join("&", signed.Select(p => Encode(p.Key) + "=" + Encode(p.Value))));
            // In this stub the signature is always HMAC-SHA1, whatever TamperProtectionElements
            // holds. The DotNetOpenAuth consumer signs with the binding elements it is given.
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Encode(TokenManager.ConsumerSecret) + "&" + Encode(tokenSecret ?? string.Empty))))
                parameters["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));

            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = post ? "POST" : "GET";
            request.Headers[HttpRequestHeader.Authorization] = "OAuth " + string.Join(", ", parameters.Select(p => Encode(p.Key) + "=\"" + Encode(p.Value) + "\""));
            if (post)
                request.ContentLength = 0;
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }
            catch (WebException e)
            {
                throw new ProtocolException("The service provider refused the request.", e);
            }
        }

        internal static IDictionary<string, string> ParseForm(string body)
        {
            var form = HttpUtility.ParseQueryString(body);
            return form.AllKeys.Where(k => k != null).ToDictionary(k => k, k => form[k]);
        }

        /// <summary>
        /// Percent-encoding as OAuth 1.0a asks: everything but unreserved characters.
        /// </summary>
        private static string Encode(string value)
        {
            var builder = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value ?? string.Empty))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                    builder.Append(c);
                else
                    builder.AppendFormat("%{0:X2}", b);
            }
            return builder.ToString();
        }
    }

    public class DesktopConsumer : ConsumerBase
    {
        public DesktopConsumer(ServiceProviderDescription serviceDescription, IConsumerTokenManager tokenManager)
            : base(serviceDescription, tokenManager)
        {
        }

        /// <summary>
        /// Gets a request token and returns the address where the user authorizes it.
        /// </summary>
        public Uri RequestUserAuthorization(IDictionary<string, string> requestParameters, IDictionary<string, string> redirectParameters, out string requestToken)
        {
            var answer = ParseForm(Send(ServiceProvider.RequestTokenEndpoint, null, null, requestParameters));
            var response = new TokenSecretMessage(answer["oauth_token"], answer["oauth_token_secret"]);
            TokenManager.StoreNewRequestToken(new UnauthorizedTokenRequest(requestParameters), response);
            requestToken = response.Token;

            var builder = new UriBuilder(ServiceProvider.UserAuthorizationEndpoint.Location);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["oauth_token"] = requestToken;
            if (redirectParameters != null)
                foreach (var pair in redirectParameters)
                    query[pair.Key] = pair.Value;
            builder.Query = query.ToString();
            return builder.Uri;
        }

        /// <summary>
        /// Exchanges the authorized request token and its verifier for an access token, which the
        /// token manager keeps with its secret in place of the request token.
        /// </summary>
        public AuthorizedTokenResponse ProcessUserAuthorization(string requestToken, string verifier)
        {
            var extra = new Dictionary<string, string> { { "oauth_verifier", verifier } };
            var answer = ParseForm(Send(ServiceProvider.AccessTokenEndpoint, requestToken, TokenManager.GetTokenSecret(requestToken), extra));
            TokenManager.ExpireRequestTokenAndStoreNewAccessToken(TokenManager.ConsumerKey, requestToken, answer["oauth_token"], answer["oauth_token_secret"]);
            return new AuthorizedTokenResponse(answer["oauth_token"]);
        }

        private class TokenSecretMessage : ITokenSecretContainingMessage
        {
            public TokenSecretMessage(string token, string tokenSecret)
            {
                Token = token;
                TokenSecret = tokenSecret;
            }

            public string Token { get; set; }
            public string TokenSecret { get; set; }
        }
    }
}

namespace DotNetOpenAuth.OAuth.ChannelElements
{
    public enum TokenType
    {
        InvalidToken,
        RequestToken,
        AccessToken,
    }

    public interface ITokenSecretContainingMessage
    {
        string Token { get; set; }
        string TokenSecret { get; set; }
    }

    public interface IConsumerTokenManager
    {
        string ConsumerKey { get; }
        string ConsumerSecret { get; }
        string GetTokenSecret(string token);
        void StoreNewRequestToken(UnauthorizedTokenRequest request, ITokenSecretContainingMessage response);
        void ExpireRequestTokenAndStoreNewAccessToken(string consumerKey, string requestToken, string accessToken, string accessTokenSecret);
    }

    /// <summary>
    /// HMAC-SHA1 signing, the one method the consumer signs with.
    /// </summary>
    public class HmacSha1SigningBindingElement : ITamperProtectionChannelBindingElement
    {
    }
}

namespace DotNetOpenAuth.OAuth.Messages
{
    public class UnauthorizedTokenRequest
    {
        public UnauthorizedTokenRequest(IDictionary<string, string> extraData)
        {
            ExtraData = extraData;
        }

        public IDictionary<string, string> ExtraData { get; private set; }
    }

    public class AuthorizedTokenResponse
    {
        public AuthorizedTokenResponse(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; private set; }
    }
}
