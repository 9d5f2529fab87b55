/*
 * Checks StyleManager against a style sheet embedded in the test assembly. Each test reinitialises
 * the manager, loads the sheet, and queries one style property through a typed getter. Each getter
 * is checked in three cases: the property exists, the property is missing from an existing style,
 * or the style itself is missing. Each case is tried with and without a caller-supplied default
 * where that overload exists. Further tests cover values reached through derived and included
 * styles, and colour modifiers. Their expected values are recomputed at run time from the base
 * colour, so they follow the source value and ColorUtilities rather than fixed numbers.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// xUnit creates a new instance for each test, and this class keeps no instance state; all
    /// setup goes through the static PrepareTest.
    /// </summary>
    public sealed class StyleManagerTests
    {
        /// <summary>
        /// Repeats the PrepareTest steps inline, then checks that loading filled both the top-level
        /// property set and the named style collection. No particular value is inspected.
        /// </summary>
        [Fact]
        public void TestLoadStyles()
        {
            StyleManager.Initialize();
            StyleManager.LoadStyles(StylesStream);

            Assert.NotEmpty(StyleManager.TopLevelStyle.Properties);
            Assert.NotEmpty(StyleManager.Styles);
        }

        /// <summary>
        /// Expects IncludedStyle to answer SampleColor with 128,192,64, the same value
        /// TestGetColorPresent expects from SampleStyle.
        /// </summary>
        [Fact]
        public void TestIncludesStyle()
        {
            PrepareTest();
            Color expectedValue = Color.FromArgb(128, 192, 64);
            Color actualValue = StyleManager.GetColor("IncludedStyle", "SampleColor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// The same property read through IncludedOverrideStyle must give 1,1,1 instead of
        /// 128,192,64, so the two include tests together require different answers for one property
        /// name.
        /// </summary>
        [Fact]
        public void TestIncludesStyleOverride()
        {
            PrepareTest();
            Color expectedValue = Color.FromArgb(1, 1, 1);
            Color actualValue = StyleManager.GetColor("IncludedOverrideStyle", "SampleColor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// SampleStyle is the style most other tests read from; MadeUpStyle in the next test must
        /// not exist in the loaded sheet.
        /// </summary>
        [Fact]
        public void TestHasStylePresent()
        {
            PrepareTest();
            bool actualValue = StyleManager.HasStyle("SampleStyle");
            Assert.Equal(true, actualValue);
        }

        [Fact]
        public void TestHasStyleAbsent()
        {
            PrepareTest();
            bool actualValue = StyleManager.HasStyle("MadeUpStyle");
            Assert.Equal(false, actualValue);
        }

        /// <summary>
        /// HasValue needs both the style and the property to exist. Across the three HasValue
        /// tests, a missing property and a missing style must each give false without throwing.
        /// </summary>
        [Fact]
        public void TestHasValuePresent()
        {
            PrepareTest();
            bool actualValue = StyleManager.HasValue("SampleStyle", "SampleFont");
            Assert.Equal(true, actualValue);
        }

        [Fact]
        public void TestHasValueAbsent()
        {
            PrepareTest();
            bool actualValue = StyleManager.HasValue("SampleStyle", "MadeUpProperty");
            Assert.Equal(false, actualValue);
        }

        [Fact]
        public void TestHasValueStyleAbsent()
        {
            PrepareTest();
            bool actualValue = StyleManager.HasValue("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(false, actualValue);
        }

        /// <summary>
        /// The one-argument GetValue reads from the top-level properties, not a named style. It
        /// returns the raw text, the same "Arial, 12, Bold" that GetFont turns into Arial 12pt bold
        /// in TestGetFontPresent.
        /// </summary>
        [Fact]
        public void TestGetValueTopLevelPresent()
        {
            PrepareTest();
            const string expectedValue = "Arial, 12, Bold";
            string actualValue = StyleManager.GetValue("StandardFont");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A missing top-level key must come back as string.Empty rather than null.
        /// </summary>
        [Fact]
        public void TestGetValueTopLevelAbsent()
        {
            PrepareTest();
            string expectedValue = string.Empty;
            string actualValue = StyleManager.GetValue("MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// The two-argument form looks inside the named style and returns the stored text unparsed.
        /// </summary>
        [Fact]
        public void TestGetValuePresent()
        {
            PrepareTest();
            const string expectedValue = "Arial, 12, Bold";
            string actualValue = StyleManager.GetValue("SampleStyle", "SampleFont");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A missing property on an existing style also gives string.Empty, matching the top-level
        /// miss.
        /// </summary>
        [Fact]
        public void TestGetValueAbsent()
        {
            PrepareTest();
            string expectedValue = string.Empty;
            string actualValue = StyleManager.GetValue("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A missing style must not throw either; it gives the same string.Empty as a missing
        /// property.
        /// </summary>
        [Fact]
        public void TestGetValueStyleAbsent()
        {
            PrepareTest();
            string expectedValue = string.Empty;
            string actualValue = StyleManager.GetValue("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// The expected value is read at run time from SampleStyle rather than written out. The
        /// test therefore passes whenever DerivedStyle.DerivedFont resolves to whatever
        /// SampleStyle.SampleFont holds.
        /// </summary>
        [Fact]
        public void TestGetValueDerived()
        {
            PrepareTest();
            string expectedValue = StyleManager.GetValue("SampleStyle", "SampleFont");
            string actualValue = StyleManager.GetValue("DerivedStyle", "DerivedFont");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// The three-argument overload returns the stored text when found, so "defaultString" only
        /// appears in the two absent cases below.
        /// </summary>
        [Fact]
        public void TestGetValueWithDefaultPresent()
        {
            PrepareTest();
            const string expectedValue = "Arial, 12, Bold";
            string actualValue = StyleManager.GetValue("SampleStyle", "SampleFont", "defaultString");
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetValueWithDefaultAbsent()
        {
            PrepareTest();
            const string expectedValue = "defaultString";
            string actualValue = StyleManager.GetValue("SampleStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// With a missing style the caller's default is still returned, so no miss in this overload
        /// falls back to string.Empty.
        /// </summary>
        [Fact]
        public void TestGetValueWithDefaultStyleAbsent()
        {
            PrepareTest();
            const string expectedValue = "defaultString";
            string actualValue = StyleManager.GetValue("MadeUpStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// GetInt parses the stored text; 255 is expected for SampleInt.
        /// </summary>
        [Fact]
        public void TestGetIntPresent()
        {
            PrepareTest();
            const int expectedValue = 255;
            int actualValue = StyleManager.GetInt("SampleStyle", "SampleInt");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Without a default, a missing property gives 0, so a stored 0 and a miss look the same to
        /// the caller.
        /// </summary>
        [Fact]
        public void TestGetIntAbsent()
        {
            PrepareTest();
            const int expectedValue = 0;
            int actualValue = StyleManager.GetInt("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A missing style also gives 0 rather than throwing.
        /// </summary>
        [Fact]
        public void TestGetIntStyleAbsent()
        {
            PrepareTest();
            const int expectedValue = 0;
            int actualValue = StyleManager.GetInt("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A default of 64 is ignored when SampleInt exists, and 255 comes back.
        /// </summary>
        [Fact]
        public void TestGetIntWithDefaultPresent()
        {
            PrepareTest();
            const int expectedValue = 255;
            const int defaultIntValue = 64;
            int actualValue = StyleManager.GetInt("SampleStyle", "SampleInt", defaultIntValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// When the property is missing, the given 64 comes back unchanged, in place of the 0 the
        /// overload without a default returns.
        /// </summary>
        [Fact]
        public void TestGetIntWithDefaultAbsent()
        {
            PrepareTest();
            const int expectedValue = 64;
            int actualValue = StyleManager.GetInt("SampleStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetIntWithDefaultStyleAbsent()
        {
            PrepareTest();
            const int expectedValue = 64;
            int actualValue = StyleManager.GetInt("MadeUpStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// SampleBool must parse to true.
        /// </summary>
        [Fact]
        public void TestGetBoolPresent()
        {
            PrepareTest();
            const bool expectedValue = true;
            bool actualValue = StyleManager.GetBool("SampleStyle", "SampleBool");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Without a default, both kinds of miss give false, so a false result cannot tell a stored
        /// false from an absent entry.
        /// </summary>
        [Fact]
        public void TestGetBoolAbsent()
        {
            PrepareTest();
            const bool expectedValue = false;
            bool actualValue = StyleManager.GetBool("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetBoolStyleAbsent()
        {
            PrepareTest();
            const bool expectedValue = false;
            bool actualValue = StyleManager.GetBool("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// The default is false here, so a true result proves the stored value was read.
        /// </summary>
        [Fact]
        public void TestGetBoolWithDefaultPresent()
        {
            PrepareTest();
            const bool expectedValue = true;
            const bool defaultBoolValue = false;
            bool actualValue = StyleManager.GetBool("SampleStyle", "SampleBool", defaultBoolValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// The absent tests pass true as the default, so the result is visibly different from the
        /// false that the overload without a default returns.
        /// </summary>
        [Fact]
        public void TestGetBoolWithDefaultAbsent()
        {
            PrepareTest();
            const bool expectedValue = true;
            bool actualValue = StyleManager.GetBool("SampleStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetBoolWithDefaultStyleAbsent()
        {
            PrepareTest();
            const bool expectedValue = true;
            bool actualValue = StyleManager.GetBool("MadeUpStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// System.Drawing colour equality also compares whether a colour is named. The parsed value
        /// must therefore be an unnamed ARGB colour with alpha 255, which is what FromArgb(r, g, b)
        /// builds.
        /// </summary>
        [Fact]
        public void TestGetColorPresent()
        {
            PrepareTest();
            Color expectedValue = Color.FromArgb(128, 192, 64);
            Color actualValue = StyleManager.GetColor("SampleStyle", "SampleColor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Without a default, a missing colour must come back as exactly 255,20,147 with full
        /// alpha. No test here passes a colour default.
        /// </summary>
        [Fact]
        public void TestGetColorAbsent()
        {
            PrepareTest();
            Color expectedValue = Color.FromArgb(255, 20, 147);
            Color actualValue = StyleManager.GetColor("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// As with the derived font, the expectation is SampleStyle's own colour read at run time,
        /// so only the inheritance is checked.
        /// </summary>
        [Fact]
        public void TestGetColorDerived()
        {
            PrepareTest();
            Color expectedValue = StyleManager.GetColor("SampleStyle", "SampleColor");
            Color actualValue = StyleManager.GetColor("DerivedStyle", "DerivedColor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// The modifier tests build their expectations by running the base colour through the same
        /// ColorUtilities method. They check that ModifiedStyle applies the right modifier, not the
        /// arithmetic inside it.
        /// </summary>
        [Fact]
        public void TestGetColorDarker()
        {
            PrepareTest();
            Color expectedValue = StyleManager.GetColor("SampleStyle", "SampleColor");
            expectedValue = ColorUtilities.CreateDarkerColor(expectedValue);
            Color actualValue = StyleManager.GetColor("ModifiedStyle", "DarkerColor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Same pattern as the darker test, with CreateBrighterColor.
        /// </summary>
        [Fact]
        public void TestGetColorBrighter()
        {
            PrepareTest();
            Color expectedValue = StyleManager.GetColor("SampleStyle", "SampleColor");
            expectedValue = ColorUtilities.CreateBrighterColor(expectedValue);
            Color actualValue = StyleManager.GetColor("ModifiedStyle", "BrighterColor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// GrayscaleColor must equal CreateGrayscaleColor applied to the base 128,192,64 colour.
        /// </summary>
        [Fact]
        public void TestGetColorGrayscale()
        {
            PrepareTest();
            Color expectedValue = StyleManager.GetColor("SampleStyle", "SampleColor");
            expectedValue = ColorUtilities.CreateGrayscaleColor(expectedValue);
            Color actualValue = StyleManager.GetColor("ModifiedStyle", "GrayscaleColor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// DisabledColor must equal CreateDisabledColor applied to the same base colour.
        /// </summary>
        [Fact]
        public void TestGetColorDisabled()
        {
            PrepareTest();
            Color expectedValue = StyleManager.GetColor("SampleStyle", "SampleColor");
            expectedValue = ColorUtilities.CreateDisabledColor(expectedValue);
            Color actualValue = StyleManager.GetColor("ModifiedStyle", "DisabledColor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// CreateDarkerColor is applied twice to the base, so DoubleDarkerColor must equal the
        /// result of darkening an already darkened colour.
        /// </summary>
        [Fact]
        public void TestGetColorTwiceDarker()
        {
            PrepareTest();
            Color expectedValue = StyleManager.GetColor("SampleStyle", "SampleColor");
            expectedValue = ColorUtilities.CreateDarkerColor(expectedValue);
            expectedValue = ColorUtilities.CreateDarkerColor(expectedValue);
            Color actualValue = StyleManager.GetColor("ModifiedStyle", "DoubleDarkerColor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Same two-step check as the double darker test, using CreateBrighterColor twice.
        /// </summary>
        [Fact]
        public void TestGetColorTwiceBrighter()
        {
            PrepareTest();
            Color expectedValue = StyleManager.GetColor("SampleStyle", "SampleColor");
            expectedValue = ColorUtilities.CreateBrighterColor(expectedValue);
            expectedValue = ColorUtilities.CreateBrighterColor(expectedValue);
            Color actualValue = StyleManager.GetColor("ModifiedStyle", "DoubleBrighterColor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Font overrides Equals to compare family, size, style and unit. The stored "Arial, 12,
        /// Bold" must give Arial at 12 points, bold, in the point unit that this three-argument
        /// constructor uses.
        /// </summary>
        [Fact]
        public void TestGetFontPresent()
        {
            PrepareTest();
            Font expectedValue = new Font("Arial", 12, FontStyle.Bold);
            Font actualValue = StyleManager.GetFont("SampleStyle", "SampleFont");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A missing font falls back to Impact 4pt strikeout, and the next test expects the same
        /// fallback when the whole style is missing.
        /// </summary>
        [Fact]
        public void TestGetFontAbsent()
        {
            PrepareTest();
            Font expectedValue = new Font("Impact", 4, FontStyle.Strikeout);
            Font actualValue = StyleManager.GetFont("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetFontStyleAbsent()
        {
            PrepareTest();
            Font expectedValue = new Font("Impact", 4, FontStyle.Strikeout);
            Font actualValue = StyleManager.GetFont("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Impact 10pt italic differs from the built-in fallback in both size and style. The absent
        /// tests therefore show that the caller's default replaces the built-in one.
        /// </summary>
        [Fact]
        public void TestGetFontWithDefaultPresent()
        {
            PrepareTest();
            Font expectedValue = new Font("Arial", 12, FontStyle.Bold);
            Font defaultFontValue = new Font("Impact", 10, FontStyle.Italic);
            Font actualValue = StyleManager.GetFont("SampleStyle", "SampleFont", defaultFontValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetFontWithDefaultAbsent()
        {
            PrepareTest();
            Font expectedValue = new Font("Impact", 10, FontStyle.Italic);
            Font actualValue = StyleManager.GetFont("SampleStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetFontWithDefaultStyleAbsent()
        {
            PrepareTest();
            Font expectedValue = new Font("Impact", 10, FontStyle.Italic);
            Font actualValue = StyleManager.GetFont("MadeUpStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// The stored mode must parse to ForwardDiagonal.
        /// </summary>
        [Fact]
        public void TestGetGradientModePresent()
        {
            PrepareTest();
            LinearGradientMode expectedValue = LinearGradientMode.ForwardDiagonal;
            LinearGradientMode actualValue = StyleManager.GetGradientMode("SampleStyle", "SampleGradientMode");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Without a default, a miss yields BackwardDiagonal; with one, the caller's Vertical comes
        /// back instead.
        /// </summary>
        [Fact]
        public void TestGetGradientModeAbsent()
        {
            PrepareTest();
            LinearGradientMode expectedValue = LinearGradientMode.BackwardDiagonal;
            LinearGradientMode actualValue = StyleManager.GetGradientMode("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetGradientModeStyleAbsent()
        {
            PrepareTest();
            LinearGradientMode expectedValue = LinearGradientMode.BackwardDiagonal;
            LinearGradientMode actualValue = StyleManager.GetGradientMode("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Horizontal is passed as the default but is ignored because the property exists.
        /// </summary>
        [Fact]
        public void TestGetGradientModeWithDefaultPresent()
        {
            PrepareTest();
            LinearGradientMode expectedValue = LinearGradientMode.ForwardDiagonal;
            LinearGradientMode defaultLinearGradientModeValue = LinearGradientMode.Horizontal;
            LinearGradientMode actualValue = StyleManager.GetGradientMode("SampleStyle", "SampleGradientMode", defaultLinearGradientModeValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetGradientModeWithDefaultAbsent()
        {
            PrepareTest();
            LinearGradientMode expectedValue = LinearGradientMode.Vertical;
            LinearGradientMode actualValue = StyleManager.GetGradientMode("SampleStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetGradientModeWithDefaultStyleAbsent()
        {
            PrepareTest();
            LinearGradientMode expectedValue = LinearGradientMode.Vertical;
            LinearGradientMode actualValue = StyleManager.GetGradientMode("MadeUpStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// SamplePoint must parse to 1,1.
        /// </summary>
        [Fact]
        public void TestGetPointPresent()
        {
            PrepareTest();
            Point expectedValue = new Point(1, 1);
            Point actualValue = StyleManager.GetPoint("SampleStyle", "SamplePoint");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A missing point gives new Point(), that is 0,0, while Size and Rectangle have their own
        /// non-zero fallbacks, so each getter's fallback is separate.
        /// </summary>
        [Fact]
        public void TestGetPointAbsent()
        {
            PrepareTest();
            Point expectedValue = new Point();
            Point actualValue = StyleManager.GetPoint("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetPointStyleAbsent()
        {
            PrepareTest();
            Point expectedValue = new Point();
            Point actualValue = StyleManager.GetPoint("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A default of 10,10 is ignored when SamplePoint exists and returned as given in the two
        /// absent cases.
        /// </summary>
        [Fact]
        public void TestGetPointWithDefaultPresent()
        {
            PrepareTest();
            Point expectedValue = new Point(1, 1);
            Point defaultPointValue = new Point(10, 10);
            Point actualValue = StyleManager.GetPoint("SampleStyle", "SamplePoint", defaultPointValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetPointWithDefaultAbsent()
        {
            PrepareTest();
            Point expectedValue = new Point(10, 10);
            Point actualValue = StyleManager.GetPoint("SampleStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetPointWithDefaultStyleAbsent()
        {
            PrepareTest();
            Point expectedValue = new Point(10, 10);
            Point actualValue = StyleManager.GetPoint("MadeUpStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// SampleSize is expected as 1x1.
        /// </summary>
        [Fact]
        public void TestGetSizePresent()
        {
            PrepareTest();
            Size expectedValue = new Size(1, 1);
            Size actualValue = StyleManager.GetSize("SampleStyle", "SampleSize");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A missing size gives 100x100 when no default is passed.
        /// </summary>
        [Fact]
        public void TestGetSizeAbsent()
        {
            PrepareTest();
            Size expectedValue = new Size(100, 100);
            Size actualValue = StyleManager.GetSize("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetSizeStyleAbsent()
        {
            PrepareTest();
            Size expectedValue = new Size(100, 100);
            Size actualValue = StyleManager.GetSize("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// With a default of 10x10, a miss returns exactly 10x10 rather than the 100x100 fallback.
        /// </summary>
        [Fact]
        public void TestGetSizeWithDefaultPresent()
        {
            PrepareTest();
            Size expectedValue = new Size(1, 1);
            Size defautlSizeValue = new Size(10, 10);
            Size actualValue = StyleManager.GetSize("SampleStyle", "SampleSize", defautlSizeValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetSizeWithDefaultAbsent()
        {
            PrepareTest();
            Size expectedValue = new Size(10, 10);
            Size actualValue = StyleManager.GetSize("SampleStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetSizeWithDefaultStyleAbsent()
        {
            PrepareTest();
            Size expectedValue = new Size(10, 10);
            Size actualValue = StyleManager.GetSize("MadeUpStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// The parsed rectangle must have x 0, y 0, width 255 and height 255; only the overload
        /// without a default is tested.
        /// </summary>
        [Fact]
        public void TestGetRectanglePresent()
        {
            PrepareTest();
            Rectangle expectedValue = new Rectangle(0, 0, 255, 255);
            Rectangle actualValue = StyleManager.GetRectangle("SampleStyle", "SampleRectangle");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A missing rectangle gives 0,0,800,800 whether the property or the style is absent.
        /// </summary>
        [Fact]
        public void TestGetRectangleAbsent()
        {
            PrepareTest();
            Rectangle expectedValue = new Rectangle(0, 0, 800, 800);
            Rectangle actualValue = StyleManager.GetRectangle("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetRectangleStyleAbsent()
        {
            PrepareTest();
            Rectangle expectedValue = new Rectangle(0, 0, 800, 800);
            Rectangle actualValue = StyleManager.GetRectangle("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// The result is compared with Assert.Equal against Cursors.Hand, so the stored value must
        /// map to that cursor.
        /// </summary>
        [Fact]
        public void TestGetCursorPresent()
        {
            PrepareTest();
            Cursor expectedValue = Cursors.Hand;
            Cursor actualValue = StyleManager.GetCursor("SampleStyle", "SampleCursor");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A missing cursor falls back to Cursors.Arrow, with no default overload tested.
        /// </summary>
        [Fact]
        public void TestGetCursorAbsent()
        {
            PrepareTest();
            Cursor expectedValue = Cursors.Arrow;
            Cursor actualValue = StyleManager.GetCursor("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetCursorStyleAbsent()
        {
            PrepareTest();
            Cursor expectedValue = Cursors.Arrow;
            Cursor actualValue = StyleManager.GetCursor("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Only the overload with a default is tested for FormBorderStyle. The stored value must
        /// come back as Fixed3D, and the FixedDialog default is returned for both kinds of miss.
        /// </summary>
        [Fact]
        public void TestGetFormBorderStyleWithDefaultPresent()
        {
            PrepareTest();
            FormBorderStyle expectedValue = FormBorderStyle.Fixed3D;
            FormBorderStyle defaultFormBorderStyleValue = FormBorderStyle.FixedDialog;
            FormBorderStyle actualValue = StyleManager.GetFormBorderStyle("SampleStyle", "SampleFormBorderStyle", defaultFormBorderStyleValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetFormBorderStyleWithDefaultAbsent()
        {
            PrepareTest();
            FormBorderStyle expectedValue = FormBorderStyle.FixedDialog;
            FormBorderStyle actualValue = StyleManager.GetFormBorderStyle("SampleStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetFormBorderStyleWithDefaultStyleAbsent()
        {
            PrepareTest();
            FormBorderStyle expectedValue = FormBorderStyle.FixedDialog;
            FormBorderStyle actualValue = StyleManager.GetFormBorderStyle("MadeUpStyle", "MadeUpProperty", expectedValue);
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// A one-value padding must equal new Padding(5), which sets all four sides to 5.
        /// </summary>
        [Fact]
        public void TestGetPaddingOnePresent()
        {
            PrepareTest();
            Padding expectedValue = new Padding(5);
            Padding actualValue = StyleManager.GetPadding("SampleStyle", "SamplePaddingOne");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// new Padding(1, 2, 3, 4) takes left, top, right and bottom in that order, and Padding
        /// equality compares all four sides. The parsed values must therefore land on the matching
        /// sides.
        /// </summary>
        [Fact]
        public void TestGetPaddingFourPresent()
        {
            PrepareTest();
            Padding expectedValue = new Padding(1, 2, 3, 4);
            Padding actualValue = StyleManager.GetPadding("SampleStyle", "SamplePaddingFour");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// Missing padding falls back to 3 on every side; no default overload is tested.
        /// </summary>
        [Fact]
        public void TestGetPaddingAbsent()
        {
            PrepareTest();
            Padding expectedValue = new Padding(3);
            Padding actualValue = StyleManager.GetPadding("SampleStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        [Fact]
        public void TestGetPaddingStyleAbsent()
        {
            PrepareTest();
            Padding expectedValue = new Padding(3);
            Padding actualValue = StyleManager.GetPadding("MadeUpStyle", "MadeUpProperty");
            Assert.Equal(expectedValue, actualValue);
        }

        /// <summary>
        /// StyleManager is used only through static members, so each test runs Initialize and then
        /// LoadStyles itself rather than relying on state an earlier test left behind.
        /// </summary>
        private static void PrepareTest()
        {
            StyleManager.Initialize();
            StyleManager.LoadStyles(StylesStream);
        }

        /// <summary>
        /// Each read opens a new stream over the embedded resource. The name must match the
        /// resource's full manifest name, or GetManifestResourceStream returns null.
        /// </summary>
        private static Stream StylesStream
        {
            get { return Assembly.GetExecutingAssembly().GetManifestResourceStream("Priberex.Merced.Outlook.UiStylesTest.txt"); }
        }
    }
}
