// Stand-in for DotNetOpenAuth.Messaging (not served): the endpoint, delivery-method and response
// types that the LinkedIn client (Priberex.Welvorix.LinkedIn) uses.
using System;
using System.IO;
using System.Net;

namespace DotNetOpenAuth.Messaging
{
    [Flags]
    public enum HttpDeliveryMethods
    {
        None = 0,
        AuthorizationHeaderRequest = 1,
        PostRequest = 2,
        GetRequest = 4,
    }

    public class MessageReceivingEndpoint
    {
        public MessageReceivingEndpoint(string locationUri, HttpDeliveryMethods method)
        {
            Location = new Uri(locationUri);
            AllowedMethods = method;
        }

        public Uri Location { get; private set; }

        public HttpDeliveryMethods AllowedMethods { get; private set; }
    }

    public interface ITamperProtectionChannelBindingElement
    {
    }

    public class ProtocolException : Exception
    {
        public ProtocolException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// The response to a signed request; its body is read once.
    /// </summary>
    public class IncomingWebResponse
    {
        private readonly string _body;

        internal IncomingWebResponse(string body)
        {
            _body = body;
        }

        public TextReader GetResponseReader()
        {
            return new StringReader(_body);
        }
    }
}
