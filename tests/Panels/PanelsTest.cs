using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Controls.Cloud;
using Priberex.Merced.Outlook.Utilities;
using Xunit;

namespace Priberex.Tests.Panels
{
    public class PanelsTest
    {
        private class Tag : ICloudItem
        {
            public Tag(string id) { CloudItemId = id; Text = id; }
            public string CloudItemId { get; private set; }
            public string Text { get; private set; }
            public ItemType Type { get { return ItemType.Topic; } }
        }

        /// <summary>
        /// The search pad searches with the cloud's active tags: tags come in active, a click
        /// toggles one off and on again, and an added tag joins the search.
        /// </summary>
        [Fact]
        public void CloudTogglesActiveItemsAndAddsActiveOnes()
        {
            var cloud = new Cloud();
            var events = new List<string>();
            cloud.ItemActivated += item => events.Add("on " + item.Text);
            cloud.ItemDeactivated += item => events.Add("off " + item.Text);
            cloud.ItemAdded += item => events.Add("add " + item.Text);

            cloud.Initialize(new[] { new Tag("a"), new Tag("b") });
            cloud.Activate(new Tag("a"));
            Assert.Equal(new[] { "b" }, cloud.ActivatedItems.Select(i => i.Text));
            cloud.Activate(new Tag("a"));
            cloud.Add(new Tag("c"));

            Assert.Equal(new[] { "a", "b", "c" }, cloud.ActivatedItems.Select(i => i.Text));
            Assert.Equal(new[] { "off a", "on a", "add c" }, events);
        }

        /// <summary>
        /// A list's group header ("In this conversation") draws, above its bottom line, the style's
        /// gradient line, starting in LineColorBegin.
        /// </summary>
        [Fact]
        public void AGroupHeaderDrawsItsGradientLine()
        {
            // The add-in's styles, which StyleManagerTests replace with its own.
            StyleManager.Initialize();
            StyleManager.LoadStyles();
            using (var header = new GroupHeader(new GroupDrawParams { Name = "In this conversation", Bounds = new Rectangle(0, 0, 200, 25) }))
            using (var bitmap = new Bitmap(200, 25))
            {
                header.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 25));
                Assert.Equal(Color.FromArgb(141, 178, 227).ToArgb(), bitmap.GetPixel(0, 22).ToArgb());
            }
        }

        /// <summary>
        /// Feed dates the general parser refuses: RFC 822 numeric and named zones; an unknown
        /// zone is refused.
        /// </summary>
        [Fact]
        public void RssDatesWithRfc822ZonesAreRead()
        {
            DateTime date;
            Assert.True(RssDateTime.TryParse("Tue, 10 Jun 2003 04:00:00 +0200", out date));
            Assert.Equal(new DateTime(2003, 6, 10, 2, 0, 0), date.ToUniversalTime());
            Assert.True(RssDateTime.TryParse("Tue, 10 Jun 2003 04:00:00 EDT", out date));
            Assert.Equal(new DateTime(2003, 6, 10, 8, 0, 0), date.ToUniversalTime());
            Assert.False(RssDateTime.TryParse("Tue, 10 Jun 2003 04:00:00 XYZ", out date));
        }
    }
}
