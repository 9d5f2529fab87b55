/*
 * Queries LinkedIn's REST API with OAuth 1.0 consumers from DotNetOpenAuth. It covers the
 * signed-in member, members looked up by id, and people found by a name search. Every request goes
 * through CallEndpoint, which signs a GET with the caller's ConsumerBase and access token, logs
 * the URL and raw response, and parses the body as XML; it yields null when an argument is missing
 * or any exception is raised. The lookup methods walk that XML for person elements and turn a
 * missing document or element into an empty string, an empty list or null. The only shared state
 * is the read-only endpoint descriptions, so the calls need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DotNetOpenAuth.Messaging;
using DotNetOpenAuth.OAuth;
using DotNetOpenAuth.OAuth.ChannelElements;
using System.Xml;
using System.Xml.Linq;
using System.Web;
using System.Net;
using Utilities = Priberex.Merced.Utilities;

namespace Priberex.Welvorix.LinkedIn
{
    /// <summary>
    /// Stateless helper; every member is static and takes the consumer and access token on each
    /// call instead of holding them.
    /// </summary>
    public static class LinkedInConsumer
    {
        /// <summary>
        /// Describes the provider's request-token, user-authorization and access-token endpoints,
        /// each reached by GET with the OAuth parameters in the Authorization header, and lists
        /// HMAC-SHA1 as the single signing element.
        /// </summary>
        public static readonly ServiceProviderDescription ServiceDescription = new ServiceProviderDescription
                                                                               {
                                                                                   RequestTokenEndpoint =
                                                                                       new MessageReceivingEndpoint(
                                                                                       "https://api.linkedin.com/uas/oauth/requestToken",
                                                                                       HttpDeliveryMethods.AuthorizationHeaderRequest |
                                                                                       HttpDeliveryMethods.GetRequest),

                                                                                       UserAuthorizationEndpoint =
                                                                                           new MessageReceivingEndpoint(
                                                                                           "https://api.linkedin.com/uas/oauth/authorize",
                                                                                           HttpDeliveryMethods.AuthorizationHeaderRequest |
                                                                                           HttpDeliveryMethods.GetRequest),
                                                                                       AccessTokenEndpoint =
                                                                                           new MessageReceivingEndpoint(
                                                                                               "https://api.linkedin.com/uas/oauth/accessToken",
                                                                                               HttpDeliveryMethods.AuthorizationHeaderRequest |
                                                                                               HttpDeliveryMethods.GetRequest),
                                                                                       TamperProtectionElements =
                                                                                           new ITamperProtectionChannelBindingElement[]
                                                                                               {
                                                                                                   new HmacSha1SigningBindingElement(),
                                                                                               },
                                                                                   };

        /// <summary>
        /// The ~ path segment addresses the member who owns the access token; this endpoint asks
        /// for the default field set.
        /// </summary>
        static readonly MessageReceivingEndpoint GetMyProfileEndpoint = new MessageReceivingEndpoint(
            "http://api.linkedin.com/v1/people/~",
            HttpDeliveryMethods.AuthorizationHeaderRequest | HttpDeliveryMethods.GetRequest);

        /// <summary>
        /// The :(...) suffix limits the response to the named fields, here only the picture URL.
        /// </summary>
        static readonly MessageReceivingEndpoint GetMyPictureEndpoint = new MessageReceivingEndpoint(
            "http://api.linkedin.com/v1/people/~:(picture-url)",
            HttpDeliveryMethods.AuthorizationHeaderRequest | HttpDeliveryMethods.GetRequest);

        /// <summary>
        /// Same field-selector form as above, requesting only the member id.
        /// </summary>
        static readonly MessageReceivingEndpoint GetMyIdEndpoint = new MessageReceivingEndpoint(
            "http://api.linkedin.com/v1/people/~:(id)",
            HttpDeliveryMethods.AuthorizationHeaderRequest | HttpDeliveryMethods.GetRequest);

        /// <summary>
        /// Returns an empty string when the call fails or any level of
        /// person/site-standard-profile-request/url is absent.
        /// </summary>
        public static string GetMyProfileUrl(ConsumerBase consumer, string accessToken)
        {
            string url = string.Empty;
            // XDocument.Element only inspects the root, so this path succeeds only when the
            // response root itself is person.
            XDocument document = CallEndpoint(GetMyProfileEndpoint, consumer, accessToken);
            // Each level is tested before the next is read because Element returns null for a
            // missing child and chaining on it would throw.
            if (document != null && 
                document.Element("person") != null && 
                document.Element("person").Element("site-standard-profile-request") != null && 
                document.Element("person").Element("site-standard-profile-request").Element("url") != null)
            {
                url = document.Element("person").Element("site-standard-profile-request").Element("url").Value;
            }
            return url;
        }

        /// <summary>
        /// Same pattern as GetMyProfileUrl, one level shallower: root person, child picture-url.
        /// </summary>
        public static string GetMyPicture(ConsumerBase consumer, string accessToken)
        {
            string url = string.Empty;
            XDocument document = CallEndpoint(GetMyPictureEndpoint, consumer, accessToken);
            if (document != null && 
                document.Element("person") != null && 
                document.Element("person").Element("picture-url") != null)
            {
                url = document.Element("person").Element("picture-url").Value;
            }
            return url;
        }

        /// <summary>
        /// Reads person/id from the root; an empty string means the request failed or the id was
        /// not returned.
        /// </summary>
        public static string GetMyId(ConsumerBase consumer, string accessToken)
        {
            string id = string.Empty;
            XDocument document = CallEndpoint(GetMyIdEndpoint, consumer, accessToken);
            if (document != null &&
                document.Element("person") != null &&
                document.Element("person").Element("id") != null)
            {
                id = document.Element("person").Element("id").Value;
            }
            return id;
        }

        /// <summary>
        /// A null or empty id skips the network call entirely and yields an empty string.
        /// </summary>
        public static string GetProfileUrl(ConsumerBase consumer, string accessToken, string id)
        {
            string url = string.Empty;
            if (!string.IsNullOrEmpty(id))
            {
                // XElement.Value concatenates all descendant text, so if this element holds child
                // elements the result is their texts joined together.
                url = GetValueForField(consumer, accessToken, id, "site-standard-profile-request");
            }
            return url;
        }

        /// <summary>
        /// Same guard as GetProfileUrl, fetching the picture-url field for the given member id.
        /// </summary>
        public static string GetPictureUrl(ConsumerBase consumer, string accessToken, string id)
        {
            string url = string.Empty;
            if (!string.IsNullOrEmpty(id))
            {
                url = GetValueForField(consumer, accessToken, id, "picture-url");
            }
            return url;
        }

        /// <summary>
        /// Makes two requests: a name search to pick a member, then a field fetch for that member's
        /// id. An unmatched name or a missing Uid returns an empty string without the second call.
        /// </summary>
        public static string GetStatus(ConsumerBase consumer, string accessToken, string name, string company)
        {
            string status = string.Empty;
            LinkedInPersonInfo personInfo = GetPersonInfo(consumer, accessToken, name, company);
            if (personInfo != null && !string.IsNullOrEmpty(personInfo.Uid))
            {
                status = GetValueForField(consumer, accessToken, personInfo.Uid, "current-status");
            }
            return status;
        }

        /// <summary>
        /// Needs only the search request, because the picture URL is already taken from the search
        /// result inside GetPersonInfo.
        /// </summary>
        public static string GetProfilePictureUrl(ConsumerBase consumer, string accessToken, string name, string company)
        {
            string pictureUrl = string.Empty;
            LinkedInPersonInfo personInfo = GetPersonInfo(consumer, accessToken, name, company);
            if (personInfo != null && !string.IsNullOrEmpty(personInfo.ProfileImageUrl))
            {
                pictureUrl = personInfo.ProfileImageUrl;
            }
            return pictureUrl;
        }

        /// <summary>
        /// Fetches one field for a member and reads it from any person element in the response, not
        /// just the root.
        /// </summary>
        public static string GetValueForField(ConsumerBase consumer, string accessToken, string id, string profileField)
        {
            string value = string.Empty;
            XDocument document = GetProfileField(consumer, accessToken, id, profileField);
            if (document != null)
            {
                // Descendants finds person elements at any depth, so wrappers around person in the
                // response are tolerated.
                IEnumerable<XElement> personDescendants = document.Descendants("person");
                // The loop does not stop at a match; with two person elements carrying the field,
                // the second one's value is returned.
                foreach (XElement element in personDescendants)
                {
                    if (element.Element(profileField) != null)
                    {
                        value = element.Element(profileField).Value;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Variant for a field that has sub-elements: only the outer field is requested, and the
        /// value is read from its named child.
        /// </summary>
        public static string GetValueForField(ConsumerBase consumer, string accessToken, string id, string profileField, string childProfileField)
        {
            string value = string.Empty;
            XDocument document = GetProfileField(consumer, accessToken, id, profileField);
            if (document != null)
            {
                IEnumerable<XElement> personDescendants = document.Descendants("person");
                foreach (XElement element in personDescendants)
                {
                    // The outer element is rechecked before its child is read, so a person lacking
                    // either level leaves value unchanged.
                    if (element.Element(profileField) != null)
                    {
                        XElement childElement = element.Element(profileField);
                        if (childElement != null && childElement.Element(childProfileField) != null)
                        {
                            value = childElement.Element(childProfileField).Value;
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Builds one entry per connection that has an id, both name parts and a profile request
        /// element; incomplete connections are skipped rather than failing the list.
        /// </summary>
        public static List<LinkedInPersonInfo> GetConnectionsInfo(ConsumerBase consumer, string accessToken)
        {
            List<LinkedInPersonInfo> listPersonInfo = new List<LinkedInPersonInfo>();
            // A failed request leaves the list empty, so callers cannot tell an error from a
            // member with no connections.
            XDocument document = GetConnections(consumer, accessToken);
            if (document != null)
            {
                IEnumerable<XElement> personDescendants = document.Descendants("person");
                foreach (XElement element in personDescendants)
                {
                    if (element.Element("id") != null && 
                        element.Element("first-name") != null &&
                        element.Element("last-name") != null &&
                        element.Element("site-standard-profile-request") != null)
                    {
                        string firstName = element.Element("first-name").Value;
                        string lastName = element.Element("last-name").Value;
                        // Names are joined with a single space, e.g. first "Ann" and last "Lee"
                        // give "Ann Lee".
                        string name = string.Format("{0} {1}", firstName, lastName);
                        string pictureUrl = string.Empty;
                        // The picture is optional; a missing element leaves an empty string
                        // instead of excluding the person.
                        if (element.Element("picture-url") != null)
                        {
                            pictureUrl = element.Element("picture-url").Value;
                        }
                        // Value of the whole element is taken, which is the concatenated text of
                        // any children it contains.
                        string profileUrl = element.Element("site-standard-profile-request").Value;
                        string uid = element.Element("id").Value;
                        LinkedInPersonInfo personInfo = new LinkedInPersonInfo(name, uid, pictureUrl, profileUrl);
                        listPersonInfo.Add(personInfo);
                    }
                }
            }
            return listPersonInfo;
        }

        /// <summary>
        /// Searches the in-network people for a name and picks the closest matching candidate.
        /// Returns null for an empty name or a failed search; otherwise it returns an object, even
        /// if no candidate matched.
        /// </summary>
        public static LinkedInPersonInfo GetPersonInfo(ConsumerBase consumer,
            string accessToken, string name, string company)
        {
            LinkedInPersonInfo nwPersonInfo = null;
            string id = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                // The search is run with an empty company, while the URL stored in the result
                // below is built with the caller's company.
                XDocument ndoc = NameSearchInNetwork(consumer, accessToken, name, "");
                if (ndoc != null)
                {
                    // Starting at 99 lets any real distance up to 99 qualify as the first match;
                    // each accepted match lowers the bar.
                    int closestDistance = 99;
                    IEnumerable<XElement> personDescendants = ndoc.Descendants("person");
                    foreach (var element in personDescendants)
                    {
                        if (element.Element("id") != null && element.Element("first-name") != null &&
                            element.Element("last-name") != null &&
                            element.Element("site-standard-profile-request") != null)
                        {
                            string firstName = element.Element("first-name").Value;
                            string lastName = element.Element("last-name").Value;
                            // The distance text is converted to an int; the range check below only
                            // accepts values of zero or more.
                            int distance = Convert.ToInt32(element.Element("distance").Value);
                            string pictureUrl = string.Empty;
                            if (element.Element("picture-url") != null)
                            {
                                pictureUrl = element.Element("picture-url").Value;
                            }

                            string profileUrl = element.Element("site-standard-profile-request").Value;
                            // Contains is ordinal and case-sensitive on substrings, so "Ann Lee"
                            // matches first "Ann", last "Lee". With distances 2, 1, 1 the third
                            // wins, since <= lets a later tie replace an earlier match.
                            if (name.Contains(firstName) && name.Contains(lastName) 
                                && distance >= 0 && distance <= closestDistance)
                            {
                                id = element.Element("id").Value;
                                // The stored name is the searched string, not the first and last
                                // names returned for the candidate.
                                nwPersonInfo = new LinkedInPersonInfo(name, id, pictureUrl, profileUrl, GetNameSearchInNetworkUrl(name, company), ndoc.ToString());
                                closestDistance = distance;
                            }
                        }
                    }
                    // When no candidate matched, the result still carries the search URL and raw
                    // XML, but no id, name or picture.
                    if (nwPersonInfo == null)
                    {
                        nwPersonInfo = new LinkedInPersonInfo(GetNameSearchInNetworkUrl(name, company), ndoc.ToString());
                    }
                }
            }
            return nwPersonInfo;
        }

        /// <summary>
        /// Fetches the token owner's connections; the endpoint is built on each call rather than
        /// held in a static field.
        /// </summary>
        public static XDocument GetConnections(ConsumerBase consumer, string accessToken)
        {
            string location = "http://api.linkedin.com/v1/people/~/connections";
            MessageReceivingEndpoint endPoint = new MessageReceivingEndpoint(location, HttpDeliveryMethods.AuthorizationHeaderRequest | HttpDeliveryMethods.GetRequest);
            return CallEndpoint(endPoint, consumer, accessToken);
        }

        /// <summary>
        /// The id and field names are inserted unescaped into the path, giving e.g.
        /// people/id=abc:(picture-url) for id "abc".
        /// </summary>
        public static XDocument GetProfileField(ConsumerBase consumer, string accessToken, 
            string id, string profileField)
        {
            string location = string.Format("http://api.linkedin.com/v1/people/id={0}:({1})", id, profileField);
            MessageReceivingEndpoint endPoint = new MessageReceivingEndpoint(location, HttpDeliveryMethods.AuthorizationHeaderRequest | HttpDeliveryMethods.GetRequest);
            return CallEndpoint(endPoint, consumer, accessToken);
        }

        /// <summary>
        /// Searches with the in-network facet list from GetNameSearchUrl.
        /// </summary>
        public static XDocument NameSearchInNetwork(ConsumerBase consumer, string accessToken, 
            string name, string company)
        {
            return NameSearch(consumer, accessToken, name, company, true);
        }

        /// <summary>
        /// Searches with the facet value used when inNetwork is false.
        /// </summary>
        public static XDocument NameSearchOutOfNetwork(ConsumerBase consumer, string accessToken,
            string name, string company)
        {
            return NameSearch(consumer, accessToken, name, company, false);
        }

        /// <summary>
        /// Builds the in-network search URL without sending a request; GetPersonInfo stores it with
        /// its result.
        /// </summary>
        public static string GetNameSearchInNetworkUrl(string name, string company)
        {
            return GetNameSearchUrl(name, company, true);
        }

        public static string GetNameSearchOfNetworkUrl(string name, string company)
        {
            return GetNameSearchUrl(name, company, false);
        }

        /// <summary>
        /// Builds the people-search URL, asking for id, names, distance, profile request and
        /// picture URL for each person found.
        /// </summary>
        public static string GetNameSearchUrl(string name, string company, bool inNetwork)
        {
            // UrlEncode turns spaces into +, so "Ann Lee" with company "Acme" gives
            // keywords=Ann+Lee+Acme; a null argument encodes to null, which string.Format writes
            // as empty.
            name = HttpUtility.UrlEncode(name);
            company = HttpUtility.UrlEncode(company);
            // The facet list depends only on inNetwork: the first value here when true, otherwise
            // the value set below.
            string network = "F,S,A";
            if (!inNetwork)
            {
                network = "0";
            }
            return string.Format("https://api.linkedin.com/v1/people-search:(people:(id,first-name,last-name,distance,site-standard-profile-request,picture-url))?keywords={0}+{1}&facet=network,{2}", name, company, network);
        }

        /// <summary>
        /// Shared by both search methods so their URL format and delivery settings stay identical.
        /// </summary>
        private static XDocument NameSearch(ConsumerBase consumer, string accessToken, 
            string name, string company, bool inNetwork)
        {
            string location = GetNameSearchUrl(name, company, inNetwork);
            MessageReceivingEndpoint endPoint = new MessageReceivingEndpoint(location, HttpDeliveryMethods.AuthorizationHeaderRequest | HttpDeliveryMethods.GetRequest);
            return CallEndpoint(endPoint, consumer, accessToken);
        }

        /// <summary>
        /// Single point where requests are signed, sent and parsed; callers must treat a null
        /// result as failure.
        /// </summary>
        private static XDocument CallEndpoint(MessageReceivingEndpoint endPoint, ConsumerBase consumer, string accessToken)
        {
            XDocument doc = null;

            // A null endpoint or consumer, or an empty token, returns null without any network
            // call or log entry.
            if ((endPoint != null) && (consumer != null) && (!string.IsNullOrEmpty(accessToken)))
            {
                try
                {
                    Utilities.LogUtilities.LogPersonImageInfo(String.Format("LinkedInApi.CallEndpoint, calling {0}", endPoint.Location.AbsoluteUri));
                    // DotNetOpenAuth signs the GET with the consumer's secrets and the access
                    // token, then sends it.
                    var resource = consumer.PrepareAuthorizedRequestAndSend(endPoint, accessToken);
                    if (resource != null)
                    {
                        // The whole body is read into memory so it can be logged and then parsed.
                        string receivedData = resource.GetResponseReader().ReadToEnd();
                        Utilities.LogUtilities.LogPersonImageInfo(String.Format("LinkedInApi.CallEndpoint, response from LinkedInAPI\n {0}", receivedData));
                        // A body that is not well-formed XML throws XmlException and is handled
                        // below, leaving doc null.
                        doc = XDocument.Parse(receivedData);
                        resource = null;
                    }
                }
                catch (ArgumentNullException ane)
                {
                    Utilities.LogUtilities.LogPersonImageInfo(String.Format("LinkedInConsumer.CallEndpoint, ArgumentNullException: {0}", (ane.InnerException ?? ane).Message));
                }
                catch (ProtocolException pe)
                {
                    Utilities.LogUtilities.LogPersonImageInfo(String.Format("LinkedInConsumer.CallEndpoint, ProtocolException: {0}", (pe.InnerException ?? pe).Message));
                }
                catch (WebException we)
                {
                    Utilities.LogUtilities.LogPersonImageInfo(String.Format("LinkedInConsumer.CallEndpoint, WebException: {0}", (we.InnerException ?? we).Message));
                }
                catch (XmlException xe)
                {
                    Utilities.LogUtilities.LogPersonImageInfo(String.Format("LinkedInConsumer.CallEndpoint, XmlException: {0}", (xe.InnerException ?? xe).Message));
                }
                catch (Exception ex)
                {

                    Utilities.LogUtilities.LogPersonImageInfo(String.Format("LinkedInConsumer.CallEndpoint, Exception: {0}", (ex.InnerException ?? ex).Message));
                }
            }

            return doc;
        }

    }
}
