using System.Drawing;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    public class PersonItemControl : CloudItemImageControl
    {
        public PersonItemControl(ICloudItem item)
            : base(item)
        {
        }

        /// <summary>
        /// Runs from the base constructor, before this class's constructor body, and only when
        /// entity cloud images are enabled.
        /// </summary>
        protected override void RetrieveImage()
        {
            RetrievePersonPicture();
        }

        private void RetrievePersonPicture()
        {
            // Get Person item
            if (_item is CloudItem)
            {
                // Items that are not a CloudItem holding a PersonItem keep the text placeholder.
                PersonItem person = ((CloudItem)_item).Item as PersonItem;
                if (person != null)
                {
                    // Try to get picture of person
                    Image image = ItemImageUtilities.GetPersonImage(person, PictureRequestCallback);

                    // Set picture if it is already available
                    if (image != null)
                    {
                        // A picture that is available right away is set at once; otherwise the
                        // callback supplies it later.
                        ActivatedImage = image;
                    }
                }
            }
        }

        private void PictureRequestCallback(PersonItem personItem, Image personImage)
        {
            // NOTE: This is a callback method that might be called from a different thread
            SafeSetPersonPicture(personImage);
        }

        private void SafeSetPersonPicture(Image picture)
        {
            // Update picture
            if (picture != null)
            {
                // ActivatedImage touches control properties and raises ImageRetrieved, so it is
                // marshalled onto the UI thread; a null picture leaves the text placeholder in
                // place.
                UiUtilities.InvokeAsync(() =>
                {
                    ActivatedImage = picture;
                });
            }
        }
    }
}
