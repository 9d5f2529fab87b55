/*
 * Finds avatar images for people and images for links, using the add-in's block cache as storage.
 * GetPersonImage first asks TryGetCachedPersonImage for a block keyed by the person's node id plus
 * "/Picture". On a miss, an invalid image, or metadata marked as expiring soon, it queues a
 * request with the social network queue manager and names GetProfileImageCallback as the
 * completion handler. That handler writes the fetched picture into the block cache and then calls
 * the person callback, which by default raises PersonImageReceived. Link images are read from and
 * written to the cache under an identity built from the link item's text. All service access goes
 * through the Context property, which is null when the add-in's global instance is not set.
 */
using System;
using System.Drawing;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Block;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Utilities;
using Priberex.Reporting;

namespace Priberex.Merced.Outlook.Utilities
{
    public static class ItemImageUtilities
    {
        private const string PersonPictureIdSuffix = "Picture";

        /// <summary>
        /// Person image received event.
        /// </summary>
        public static event PersonImageReceivedHandler PersonImageReceived;

        /// <summary>
        /// Raised through OnLinkImageReceived with the link and its image.
        /// </summary>
        public static event LinkImageReceivedHandler LinkImageReceived;

        private static void OnPersonImageReceived(PersonItem personItem, Image image)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave a null handler to invoke.
            var handler = PersonImageReceived;
            if (handler != null)
            {
                handler(personItem, image);
            }
        }

        private static void OnLinkImageReceived(LinkItem linkItem, Image image)
        {
            var handler = LinkImageReceived;
            if (handler != null)
            {
                handler(linkItem, image);
            }
        }

        /// <summary>
        /// Returns the largest rectangle with the image's aspect ratio inside targetArea. Image
        /// width and height must be non-zero. Cross-multiplying compares the aspect ratios without
        /// floating point: area 100x100 with a 200x100 image gives 20000 &gt; 10000, so the height
        /// becomes 100 * 100 / 200 = 50 and Y moves down by 25.
        /// </summary>
        public static Rectangle ScaleToFit(Rectangle targetArea, Image image)
        {
            Rectangle r = new Rectangle(targetArea.Location, targetArea.Size);

            // Scale to fit both width and height, centering the image.
            if (r.Height * image.Width > r.Width * image.Height)
            {
                r.Height = r.Width * image.Height / image.Width;
                r.Y += (targetArea.Height - r.Height) / 2;
            }
            else
            {
                // Example: area 100x50 with a 200x200 image gives width 50 * 200 / 200 = 50 and an
                // X offset of (100 - 50) / 2 = 25. Integer division drops odd remainders.
                r.Width = r.Height * image.Width / image.Height;
                r.X += (targetArea.Width - r.Width) / 2;
            }

            return r;
        }

        public static Rectangle Center(Rectangle targetArea, Image image)
        {
            // The image keeps its own size. When it is larger than the area the offsets go
            // negative, so it overflows evenly on both sides. A 16x16 image in a 32x32 area at
            // (0,0) lands at (8,8).
            Rectangle r = new Rectangle(targetArea.Location, image.Size);

            if (targetArea.Width != r.Width)
            {
                r.X += (targetArea.Width - r.Width) / 2;
            }

            if (targetArea.Height != r.Height)
            {
                r.Y += (targetArea.Height - r.Height) / 2;
            }

            return r;
        }

        public static Image GetPersonImage(PersonItem personItem)
        {
            // Passes OnPersonImageReceived as the callback, so a fetched image is delivered
            // through the PersonImageReceived event.
            return GetPersonImage(personItem, OnPersonImageReceived);
        }

        public static Image GetPersonImage(PersonItem personItem, PersonImageReceivedHandler callback)
        {
            if (personItem == null ||
                personItem.Node == null)
            {
                LogUtilities.LogPersonImageInfo("ImageItemUtilties.GetPersonImage invalid arguments, personItem or personItem.Node is null");

                return null;
            }

            LogUtilities.LogPersonImageInfo(string.Format("ImageItemUtilties.GetPersonImage called for {0}, {1}", personItem.DisplayName, personItem.Address));

            Image result = null;
            bool isExpiringSoon = false;

            // A cached image that is expiring soon is still returned now while a refresh is
            // queued. On a miss the method returns null, and any fetched image arrives only
            // through the callback.
            if (!TryGetCachedPersonImage(personItem, out result, out isExpiringSoon) ||
                isExpiringSoon)
            {
                BeginGetPersonImageFromSocialNetwork(personItem, callback);
            }
            else
            {
                // This branch is the fresh cache hit, and no request is queued.
                LogUtilities.LogPersonImageInfo(string.Format("ImageItemUtilties.GetPersonImage, no valid image cached in BlockService, fetching from social media APIs"));
            }

            return result;
        }

        public static void BeginGetPersonImageFromSocialNetwork(PersonItem personItem, PersonImageReceivedHandler callback)
        {
            var state = new SocialNetworkQueueManager.ProfileImageRequestState();
            state.PersonItem = personItem;
            state.PersonCallback = callback;
            // GetProfileImageCallback runs when the queued request completes. It stores the result
            // and then invokes PersonCallback.
            state.ImageCallback = GetProfileImageCallback;

            Context.SocialNetworkQueueManager.AddToImageRequestQueue(state);
        }

        public static bool TryGetCachedPersonImage(PersonItem personItem, out Image profilePicture, out bool isExpiringSoon)
        {
            var success = false;
            profilePicture = null;
            isExpiringSoon = false;
            BlockMetadata metadata;
            var pictureIdentity = CreatePersonPictureIdentity(personItem);

            try
            {
                // The checks short-circuit, so a missing service or block returns false without
                // reading any image.
                if (Context.BlockService != null && Context.BlockService.HasBlock(pictureIdentity) && Context.BlockService.TryGetImage(pictureIdentity, out profilePicture, out metadata))
                {
                    // Expiry is recorded even if the image then fails validation. GetPersonImage
                    // refetches in that case anyway, because success is false.
                    isExpiringSoon = metadata.IsExpiringSoon;

                    if (!profilePicture.IsValid())
                    {
                        success = false;
                        profilePicture = null;

                        LogUtilities.LogPersonImageInfo(string.Format("ImageItemUtilties.GetPersonImage, person image found in cache but image is invalid"));
                    }
                    else
                    {
                        success = true;

                        LogUtilities.LogPersonImageInfo(string.Format("ImageItemUtilties.GetPersonImage, valid person image found in cache"));
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and the method returns false.
                ReportingUtilities.ReportException(e, ReportingMode.Log);
            }

            return success;
        }

        public static void GetProfileImageCallback(PersonItem personItem, PersonImageReceivedHandler callback, Image profilePicture, BlockMetadata metadata)
        {
            try
            {
                Identity pictureIdentity = CreatePersonPictureIdentity(personItem);

                // Only non-empty pictures with a non-empty identity are cached. The callback below
                // is invoked either way, possibly with a null image.
                if (!pictureIdentity.IsEmpty && profilePicture != null)
                {
                    if (!profilePicture.Size.IsEmpty && Context.BlockService != null)
                    {
                        Context.BlockService.SetImage(pictureIdentity, metadata, profilePicture);
                    }
                }

                callback(personItem, profilePicture);
            }
            catch (ArgumentException e)
            {
                LogUtilities.LogPersonImageInfo("ImageUtilities.GetProfileImageCallback ArgumentException: " + e.StackTrace);
            }
            catch (NullReferenceException e)
            {
                LogUtilities.LogPersonImageInfo("ImageUtilities.GetProfileImageCallback NullReferenceException: " + e.StackTrace);
            }
            catch (System.IO.IOException e)
            {
                LogUtilities.LogPersonImageInfo("ImageUtilities.GetProfileImageCallback IOException: " + e.StackTrace);
            }
        }

        public static Identity CreatePersonPictureIdentity(PersonItem personItem)
        {
            Identity pictureIdentity = Identity.Empty;

            if (personItem != null && personItem.Node != null)
            {
                // Each person node maps to a single picture block whose key is its node id
                // followed by "/Picture".
                pictureIdentity = Identity.FromString(personItem.Node.Id + "/" + PersonPictureIdSuffix);
            }
            else
            {
                LogUtilities.LogPersonImageInfo("ImageUtilities.CreatePersonPictureIdentity creating picture identity failed");
            }

            return pictureIdentity;
        }

        public static Image GetLinkImage(LinkItem linkItem, LinkImageReceivedHandler callback)
        {
            Image linkImage = null;

            if (linkItem.Node == null)
            {
                return linkImage;
            }

            return linkImage;
        }

        private class LinkImageRequestState
        {
            public LinkItem LinkItem;
            public LinkImageReceivedHandler Callback;
        }

        private class PersonImageRequestState
        {
            public PersonItem PersonItem;
            public PersonImageReceivedHandler Callback;
        }

        /// <summary>
        /// Completion handler for an asynchronous favicon request; the state carries the link and
        /// its callback. The callback runs only when a cached favicon exists for the link's URL. A
        /// null favicon is passed on but not stored.
        /// </summary>
        private static void GetFaviconForUrlCallback(IAsyncResult ar)
        {
            LinkImageRequestState state = WebUtilities.GetStateFromAsyncResult(ar) as LinkImageRequestState;
            LinkItem linkItem = state.LinkItem;
            Image faviconImage = null;
            if (WebUtilities.TryGetCachedFaviconFromUrl(linkItem.GetLink(), out faviconImage))
            {
                if (faviconImage != null && Context.BlockService != null)
                {
                    Identity imageIdentity = CreateLinkImageIdentity(linkItem);
                    Context.BlockService.SetImage(imageIdentity, BlockMetadata.New(), faviconImage);
                }

                state.Callback(linkItem, faviconImage);
            }
        }

        /// <summary>
        /// Signatures for delivering an image for a person or a link. The image may be null.
        /// </summary>
        public delegate void PersonImageReceivedHandler(PersonItem personItem, Image image);
        public delegate void LinkImageReceivedHandler(LinkItem linkItem, Image image);

        public static Image GetCachedLinkImage(LinkItem linkItem)
        {
            Image linkImage = null;
            BlockMetadata metadata;
            Identity imageIdentity = CreateLinkImageIdentity(linkItem);

            // Unlike the person path, the image is not checked with IsValid and expiry metadata is
            // ignored. The result is whatever TryGetImage leaves in linkImage.
            if (Context.BlockService != null && Context.BlockService.HasBlock(imageIdentity))
            {
                Context.BlockService.TryGetImage(imageIdentity, out linkImage, out metadata);
            }

            return linkImage;
        }

        private static Identity CreateLinkImageIdentity(LinkItem linkItem)
        {
            Identity linkIdentity = Identity.Empty;

            if (linkItem != null)
            {
                // The key depends on LinkItem.ToString, so cached link images are found again only
                // while that text stays the same.
                linkIdentity = Identity.FromString(linkItem.ToString());
            }

            return linkIdentity;
        }

        private static ApplicationContext Context
        {
            // Null when MercedAddIn.sGlobal is null. Callers reach BlockService and
            // SocialNetworkQueueManager through this property.
            get { return (MercedAddIn.sGlobal != null) ? MercedAddIn.Context : null; }
        }
    }
}
