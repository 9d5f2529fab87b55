/*
 * Checks the add-in assembly's resources through reflection. Every string and bitmap of the
 * generated resources class and every Assets property must have a value. Two forms must find their
 * images, and the settings helpers must give their configured values. The embedded ribbon XML must
 * wire each button to the callback that fits its element type.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Priberex.Merced.Outlook.Utilities;
using Xunit;

namespace Priberex.Tests.Resources
{
    public class ResourcesTests
    {
        private static readonly Assembly AddIn = typeof(Priberex.Merced.Outlook.Ui.Assets.Assets).Assembly;

        [Fact]
        public void EveryNameOfTheDesignerClassesResolves()
        {
            // Properties.Resources is internal, as the resource generator writes it.
            var designer = AddIn.GetType("Priberex.Merced.Outlook.Properties.Resources");
            // Keeping only string and Bitmap properties leaves out the ResourceManager and Culture
            // properties the generator adds.
            var resources = designer.GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(p => p.PropertyType == typeof(string) || p.PropertyType == typeof(Bitmap))
                .ToList();
            var names = resources.Concat(typeof(Priberex.Merced.Outlook.Ui.Assets.Assets).GetProperties());

            // A fixed count makes any added or removed resource fail until this number changes.
            Assert.Equal(313, resources.Count);
            // Reading each property loads its resource; the names of any that are null or an empty
            // string appear in the failure.
            Assert.Empty(names.Where(p => p.GetValue(null) == null || "".Equals(p.GetValue(null))).Select(p => p.Name));
        }

        [Theory]
        [InlineData("Priberex.Merced.Outlook.Ui.Views.NotIndexedViewPanel", "indexMoreFolderPictureBox.Image")]
        [InlineData("Priberex.Merced.Outlook.Ui.Core.IndexStatusSmallPanel", "indexerActionButton.Image")]
        public void FormsFindTheImagesTheyAskFor(string form, string name)
        {
            // Each form's resources are looked up by its full type name in the add-in assembly and
            // must give an Image for the name.
            Assert.IsAssignableFrom<Image>(new ResourceManager(form, AddIn).GetObject(name));
        }

        [Fact]
        public void SettingsGiveTheirThreeValues()
        {
            // All three values come from the settings this test run reads.
            Assert.True(SettingsUtilities.IsAttachmentsIndexingEnabled());
            Assert.True(SettingsUtilities.IsLogginEnabled());
            Assert.Equal("ppt, pptx, jpg, jpeg, png", SettingsUtilities.GetIndexedAttachmentsExtensions());
        }

        [Fact]
        public void RibbonGivesEachButtonTheCallbackOfItsKind()
        {
            XDocument ribbon;
            using (var stream = AddIn.GetManifestResourceStream("Priberex.Merced.Outlook.Ribbon.xml"))
                ribbon = XDocument.Load(stream);

            // MercedAddIn's callbacks: a toggle button passes its pressed state, a button does not.
            var buttons = ribbon.Descendants().Where(e => e.Attribute("onAction") != null).ToList();
            Assert.Equal("OnRibbonLoad", (string)ribbon.Root.Attribute("onLoad"));
            // Ids without their button prefix, sorted: each of five buttons plus its Home
            // counterpart.
            Assert.Equal(new[] { "About", "AboutHome", "Feedback", "FeedbackHome", "Settings", "SettingsHome", "ShowHide", "ShowHideHome", "TellAFriend", "TellAFriendHome" },
                buttons.Select(e => ((string)e.Attribute("id")).Substring("button".Length)).OrderBy(id => id));
            // toggleButton elements get the toggle callback, every other button the plain one.
            Assert.All(buttons, e => Assert.Equal(e.Name.LocalName == "toggleButton" ? "OnToggleRibbonButtonClick" : "OnRibbonButtonClick", (string)e.Attribute("onAction")));
            Assert.All(buttons, e => Assert.Equal("OnGetRibbonButtonImage", (string)e.Attribute("getImage")));
        }
    }
}
