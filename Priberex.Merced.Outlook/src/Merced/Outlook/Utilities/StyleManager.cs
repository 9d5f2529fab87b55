/*
 * Loads a text style sheet once, on first use of the type, into a shared map from style name to
 * Style, and answers typed lookups (ints, bools, colours, fonts, points, sizes, rectangles,
 * cursors, paddings and more) against it. The sheet comes from UiStyles.txt beside the assembly
 * or, if that file is absent, from an embedded resource. Parsing runs in three passes. First,
 * lines become literal properties, deferred derived records and include lists. Next, derived
 * records are resolved against the loaded styles. Finally, includes copy missing properties into
 * their containers. Lookups with an empty style name read the base style, and typed getters turn
 * absent or unparsable text into fixed fallback values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Utilities
{
    public static class StyleManager
    {
        /// <summary>
        /// Separates the numbers inside a value, as in 0, 0, 800, 800 for a rectangle.
        /// </summary>
        private const char ValuesDelimiter = ',';
        private const char AssignmentDelimiter = '=';
        /// <summary>
        /// Splits both whole lines and assigned values. The number of segments on a line decides
        /// how LoadStyles reads it.
        /// </summary>
        private const char SegmentDelimiter = '.';
        /// <summary>
        /// Separates a modifier from its repeat count, as in darker*2.
        /// </summary>
        private const char RepetitionDelmiter = '*';
        private const string IncludePrefix = "#include";
        private const string AnimationStyle = "Animations";
        /// <summary>
        /// Name of the style that holds top-level properties. GetValue and HasValue resolve an
        /// empty style name to this style.
        /// </summary>
        private const string BaseStyleName = "base";

        /// <summary>
        /// Padding of 3 on all sides. It serves as the padding lookup default and as ParsePadding's
        /// fallback.
        /// </summary>
        private static readonly Padding PaddingDefault = new Padding(3);

        private static string StylesFile
        {
            get
            {
                // Directory of the executing assembly plus UiStyles.txt. StylesStream prefers this
                // file over the embedded copy.
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\UiStyles.txt";
            }
        }

        /// <summary>
        /// Runs once, on first use of any member. DerivedRecords and PaddingDefault have field
        /// initializers, which C# runs before this body, so they exist by the time LoadStyles uses
        /// them.
        /// </summary>
        static StyleManager()
        {
            // Must precede LoadStyles, which adds styles to the dictionary that Initialize
            // creates.
            Initialize();

            LoadStyles();

            HorizontalScalingFactor = SafeNativeMethods.GetHorizontalScalingFactor();
            VerticalScalingFactor = SafeNativeMethods.GetVerticalScalingFactor();
        }

        /// <summary>
        /// Has no body. Calling it is enough to make the runtime run the static constructor, and so
        /// load the styles, if that has not happened yet.
        /// </summary>
        public static void Start()
        {

        }

        #region Properties
        internal static void Initialize()
        {
            // Drops any previously loaded styles. Styles is null only until the next line replaces
            // it.
            ClearStyles();
            Styles = new Dictionary<string, Style>();
        }

        public static Dictionary<string, Style> Styles { get; private set; }

        /// <summary>
        /// Creates the base style on first access, so callers never see a missing base entry.
        /// Requires Styles to be non-null.
        /// </summary>
        public static Style TopLevelStyle
        {
            get
            {
                if (!Styles.ContainsKey(BaseStyleName))
                {
                    Styles.Add(BaseStyleName, new Style());
                }
                return Styles[BaseStyleName];
            }
        }

        #endregion

        #region Style Related Methods
        /// <summary>
        /// After this call alone, Styles stays null until Initialize runs. GetValue and HasValue
        /// catch the resulting error and return their defaults, while HasStyle and TopLevelStyle do
        /// not.
        /// </summary>
        public static void ClearStyles()
        {
            if (Styles != null)
            {
                Styles.Clear();
            }
            Styles = null;
        }

        internal static void LoadStyles()
        {
            // StylesStream can be null when neither the file nor the resource exists. In that case
            // the overload below returns without loading anything.
            LoadStyles(StylesStream);
        }

        /// <summary>
        /// Adds to the current Styles without clearing them. Reloading without Initialize can
        /// therefore repeat a literal key, which makes Style.Add throw; that is reported like any
        /// other bad line.
        /// </summary>
        internal static void LoadStyles(Stream stylesStream)
        {
            if (stylesStream == null)
            {
                return;
            }

            // Maps each container style name to the style names its block includes. Applied only
            // after all lines and derived records are processed.
            Dictionary<string, List<string>> includedStyles = new Dictionary<string, List<string>>();
            // Disposing the reader also disposes the stream, so this method takes ownership of the
            // stream it is given.
            using (TextReader reader = new StreamReader(stylesStream))
            {
                string line = string.Empty;
                int lineNumber = 0;
                try
                {
                    // The loop sits inside the try, so the first bad line stops reading entirely.
                    // Styles read before that line are kept and still get derived and included
                    // values applied.
                    while ((line = reader.ReadLine()) != null)
                    {
                        lineNumber++;
                        // Do not process blank lines and let this function fail if there's a problem with the current line.
                        if (BlankLine(line))
                        {
                            continue;
                        }

                        // Segment counts by example: Accent = 1, 2, 3 gives one segment;
                        // Panel.Width = 20 gives two; Accent = darker*2.Colors.Main gives three;
                        // Panel.Border = darker*2.Colors.Main gives four.
                        string[] declarations = line.Split(SegmentDelimiter);
                        switch (declarations.Length)
                        {
                            case 1:
                                string[] variable = declarations[0].Split(AssignmentDelimiter);
                                // Exactly one '=' makes a base-style property. Anything else, such
                                // as a bare name like Panel, is taken as the header of a grouped
                                // block, which ParseGroupedStyle reads up to its closing brace.
                                if (variable.Length == 2)
                                {
                                    TopLevelStyle.Add(variable[0].Trim(), variable[1].Trim());
                                }
                                else
                                {
                                    string styleName = declarations[0].Trim();
                                    // lineNumber is passed by reference so that lines consumed
                                    // inside the block still count toward the line number reported
                                    // on error.
                                    List<string> tempIncludedStyles = ParseGroupedStyle(reader, styleName,
                                                                                        ref lineNumber);
                                    // A second block with the same name that also has includes
                                    // makes Add throw, which ends the load through the catch
                                    // below.
                                    if (tempIncludedStyles.Count > 0)
                                    {
                                        includedStyles.Add(styleName, tempIncludedStyles);
                                    }
                                }
                                break;
                            case 2:
                                // With only two segments, the value part holds no '.', so
                                // ParseStyleProperty stores it as a literal. A right-hand part
                                // without '=' throws and is reported as a bad line.
                                ParseStyleProperty
                                    (
                                    declarations[0],
                                    declarations[1]
                                    );
                                break;
                            case 3:
                                // Three segments is a derived property on the base style. For
                                // Accent = darker*2.Colors.Main, tempArray holds Accent and
                                // darker*2, and base is prepended so CreateDerivedRecord sees
                                // base, the left part, Colors and Main.
                                string[] tempArray = declarations[0].Split(AssignmentDelimiter);
                                List<string> tempList = new List<string>(declarations);
                                tempList.Insert(0, BaseStyleName);
                                // Ensures the target style exists, because SetDerivedStyles
                                // indexes Styles by the record's style without checking.
                                AddStyleSafe(BaseStyleName);
                                DerivedRecords.Add(CreateDerivedRecord(tempList.ToArray(), tempArray));
                                break;
                            case 4:
                                // Four segments names the target style explicitly. For
                                // Panel.Border = darker*2.Colors.Main, the record targets
                                // Panel.Border and reads Colors.Main with modifier text darker and
                                // 2 repetitions.
                                string[] assignment = declarations[1].Split(AssignmentDelimiter);
                                AddStyleSafe(declarations[0].Trim());
                                DerivedRecords.Add(CreateDerivedRecord(declarations, assignment));
                                break;
                            default:
                                // More than four segments is reported through the catch below.
                                throw new Exception();
                        }
                    }
                }
                catch (Exception)
                {
                    // Reports only the first bad line, with its number and text. No exception from
                    // reading leaves this method.
                    MessageBox.Show("A bad style was found at line " + lineNumber + ": "
                                    + line, "Bad Style Found!", MessageBoxButtons.OK);
                }
            }

            // Derived values are resolved before includes are copied, so containers also receive
            // values that derived records produced in their included styles. Both calls sit
            // outside the try, so any exception they raise reaches the caller.
            SetDerivedStyles(DerivedRecords);
            SetIncludedStyles(includedStyles);

            // DerivedRecords is a shared static list. Clearing it stops records from this load
            // being applied again by the next one.
            DerivedRecords.Clear();
        }

        /// <summary>
        /// Copies only the properties the container lacks, so a container's own values override
        /// included ones. An included name that is not a known style is logged and skipped.
        /// </summary>
        private static void SetIncludedStyles
            (
            Dictionary<string, List<string>> includedStyles
            )
        {
            foreach (string container in includedStyles.Keys)
            {
                // The container always exists here, because ParseGroupedStyle adds it before
                // recording any include.
                Style containerStyle = Styles[container];
                foreach (string subordinate in includedStyles[container])
                {
                    Style subordinateStyle;
                    if (!Styles.TryGetValue(subordinate, out subordinateStyle))
                    {
                        LogUtilities.LogError(String.Format("Included style not found: {0}", subordinate));
                        continue;
                    }
                    // Included styles are applied in listed order, so when two of them share a
                    // property, the earlier one wins.
                    foreach (string property in subordinateStyle.Properties.Keys)
                    {
                        if (!containerStyle.Properties.ContainsKey(property))
                        {
                            containerStyle.Add(property, subordinateStyle.Properties[property]);
                        }
                    }
                }
            }
        }

        private static List<string> ParseGroupedStyle
            (
            TextReader reader,
            string styleName,
            ref int lineNumber
            )
        {
            // Collects the #include names. Every other line in the block becomes a property of
            // styleName through ParseStyleProperty.
            List<string> includedStyles = new List<string>();
            string subline;
            bool insideSubBlock = false;
            // Reading stops at the closing brace that follows the opening one, or at end of input,
            // so an unterminated block consumes the rest of the file. Lines before the opening
            // brace are parsed just like lines inside it.
            while ((subline = reader.ReadLine()) != null)
            {
                lineNumber++;

                if (BlankLine(subline))
                {
                    continue;
                }

                // Check to see whether this is the start and end of the family group
                string trimmedSubline = subline.Trim();
                // A second opening brace inside the block throws, and LoadStyles reports the
                // error.
                if (trimmedSubline == "{")
                {
                    if (insideSubBlock)
                    {
                        throw new Exception(string.Format("Double Opened Style {0}", styleName));
                    }
                    insideSubBlock = true;
                    continue;
                }
                // A closing brace seen before any opening brace does not end the block. It falls
                // through to property parsing, where the missing '=' makes it a bad line.
                if (trimmedSubline == "}")
                {
                    if (insideSubBlock)
                    {
                        break;
                    }
                }

                // This will throw an Exception if there's a problem with the line
                if (trimmedSubline.StartsWith(IncludePrefix))
                {
                    // For #include Header, the stored name is Header. The container style is added
                    // here so that SetIncludedStyles finds it even when the block holds nothing
                    // but includes.
                    includedStyles.Add(trimmedSubline.Remove(0, IncludePrefix.Length).Trim());
                    AddStyleSafe(styleName);
                }
                else
                {
                    // The untrimmed line is passed, because ParseStyleProperty trims each piece
                    // itself.
                    ParseStyleProperty(styleName, subline);
                }
            }
            return includedStyles;
        }

        /// <summary>
        /// Turns Name = value for the given style into either a literal property or a deferred
        /// DerivedStyleRecord. A value without '.' is stored at once, as with Width = 20. A dotted
        /// value is read as modifier.Style.Key, so Border = darker*2.Colors.Main in style Panel
        /// records target Panel.Border, source Colors.Main, modifier text darker and 2 repetitions.
        /// A line without '=', or a dotted value with fewer than three parts, throws
        /// IndexOutOfRangeException to the caller.
        /// </summary>
        private static void ParseStyleProperty
            (
            string styleName,
            string propertyString
            )
        {
            styleName = styleName.Trim();
            string[] propertyDecl = propertyString.Split(AssignmentDelimiter);

            // Added before the literal branch, so that even a style with only derived properties
            // exists when SetDerivedStyles indexes it.
            AddStyleSafe(styleName);

            // If there is not a '.' delimiter in the assignment then the value is hard, and return
            if (!propertyDecl[1].Contains(SegmentDelimiter.ToString()))
            {
                Styles[styleName].Add(propertyDecl[0].Trim(), propertyDecl[1].Trim());
                return;
            }

            // Only the first three dot parts are read. For darker*2.Colors.Main, part 0 is
            // darker*2, which supplies both the modifier and the repetition count.
            string[] assignment = propertyDecl[1].Split(SegmentDelimiter);
            DerivedStyleRecord record = new DerivedStyleRecord
            {
                Property = new KeyValuePair<string, string>(styleName, propertyDecl[0].Trim()),
                Source = new KeyValuePair<string, string>(
                    assignment[1].Trim(), assignment[2].Trim()),
                Modifier = GetModifier(assignment[0]),
                Repetitions = GetRepetitions(assignment[0])
            };
            DerivedRecords.Add(record);
        }

        /// <summary>
        /// Idempotent: an existing style keeps its properties.
        /// </summary>
        private static void AddStyleSafe(string styleName)
        {
            if (!Styles.ContainsKey(styleName))
            {
                Styles.Add(styleName, new Style());
            }
        }

        /// <summary>
        /// parts holds the target style, the left side, the source style and the source key;
        /// subParts holds the property name and the modifier text, split at '='. For parts Panel,
        /// Border = darker*2, Colors, Main and subParts Border, darker*2, the record targets
        /// Panel.Border and reads from Colors.Main. A left side without '=' leaves no subParts[1]
        /// and throws.
        /// </summary>
        private static DerivedStyleRecord CreateDerivedRecord
            (
            IList<string> parts,
            IList<string> subParts
            )
        {
            DerivedStyleRecord derivedRecord = new DerivedStyleRecord
            {
                Property = new KeyValuePair<string, string>(parts[0].Trim(),
                                                            subParts[0].Trim()),
                Source = new KeyValuePair<string, string>(parts[2].Trim(),
                                                          parts[3].Trim()),
                Modifier = GetModifier(subParts[1]),
                Repetitions = GetRepetitions(subParts[1])
            };
            return derivedRecord;
        }

        /// <summary>
        /// Takes the text before '*', trims it and passes it through
        /// DerivedStyleRecord.ValidModifier. For darker*2 it passes darker.
        /// </summary>
        private static string GetModifier(string modification)
        {
            string[] breakdown = modification.Split(RepetitionDelmiter);
            return DerivedStyleRecord.ValidModifier(breakdown[0].Trim());
        }

        /// <summary>
        /// Returns the count after '*'. It defaults to 1 when there is no '*', when there is more
        /// than one, or when the count is not an integer: darker*2 gives 2, while darker and
        /// darker*x both give 1.
        /// </summary>
        private static int GetRepetitions(string modification)
        {
            string[] breakdown = modification.Split(RepetitionDelmiter);
            int repetitions;
            return breakdown.Length == 2 && Int32.TryParse(breakdown[1], out repetitions) ? repetitions : 1;
        }

        /// <summary>
        /// Resolves records in list order after every literal has loaded, so a source may be
        /// defined later in the file. A source that is itself filled by a derived record resolves
        /// only if that record came earlier in the list.
        /// </summary>
        private static void SetDerivedStyles(IEnumerable<DerivedStyleRecord> derivedRecords)
        {
            foreach (DerivedStyleRecord record in derivedRecords)
            {
                if (record.Modifier == string.Empty)
                {
                    // A missing source style or key is logged and skipped.
                    Style sourceStyle;
                    if (!Styles.TryGetValue(record.Source.Key, out sourceStyle) || !sourceStyle.ContainsKey(record.Source.Value))
                    {
                        LogUtilities.LogError(String.Format("Derived style source not found: {0}.{1}", record.Source.Key, record.Source.Value));
                        continue;
                    }
                    // Style.Add throws if the target already has this property, for example when
                    // the same property is declared twice.
                    Styles[record.Property.Key].Add(record.Property.Value,
                                                    sourceStyle[record.Source.Value]);
                }
                else
                {
                    // With a modifier, the record's text form is stored instead of a value.
                    // ParseColor later rebuilds a record from any value that starts with dr and
                    // computes the colour when it is first read.
                    Styles[record.Property.Key].Add(record.Property.Value,
                                                    record.ToString());
                }
            }
        }
        #endregion

        #region Style Parsing

        /// <summary>
        /// An empty or null name counts as absent, rather than mapping to the base style as the
        /// value lookups do.
        /// </summary>
        public static bool HasStyle(string styleName)
        {
            return !String.IsNullOrEmpty(styleName) && Styles.ContainsKey(styleName);
        }

        /// <summary>
        /// An empty style checks the base style, and an empty or null property always gives false.
        /// Errors are logged and reported as absent.
        /// </summary>
        public static bool HasValue(string style, string property)
        {
            bool hasValue = false;
            try
            {
                if (!String.IsNullOrEmpty(property))
                {
                    if (String.IsNullOrEmpty(style))
                    {
                        hasValue = TopLevelStyle.ContainsKey(property);
                    }
                    else
                    {
                        hasValue = (Styles.ContainsKey(style) && Styles[style].ContainsKey(property));
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex.Message);
            }
            return hasValue;
        }

        public static string GetValue
            (
            string property
            )
        {
            return GetValue(string.Empty, property, string.Empty);
        }

        public static string GetValue
            (
            string style,
            string property
            )
        {
            return GetValue(style, property, string.Empty);
        }

        /// <summary>
        /// Returns defaultValue when the style or property is missing, or on any error, which is
        /// logged. The base style is used when style is empty, so GetValue("Accent") and
        /// GetValue("", "Accent") read the same entry.
        /// </summary>
        public static string GetValue
            (
            string style,
            string property,
            string defaultValue
            )
        {
            try
            {
                if (String.IsNullOrEmpty(style))
                {
                    return TopLevelStyle.ContainsKey(property) ? TopLevelStyle[property] : defaultValue;
                }

                if (Styles.ContainsKey(style) && Styles[style].ContainsKey(property))
                {
                    return Styles[style][property];
                }
                return defaultValue;
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex.Message);
                return defaultValue;
            }
        }

        public static int GetInt(string property)
        {
            return GetInt(string.Empty, property);
        }

        public static int GetInt(string property, int defaultValue)
        {
            return GetInt(string.Empty, property, defaultValue);
        }

        /// <summary>
        /// The default applies only when the property is absent. A present value that does not
        /// parse gives 0, not defaultValue, through the overload below.
        /// </summary>
        public static int GetInt(string style, string property, int defaultValue)
        {
            return HasValue(style, property) ? GetInt(style, property) : defaultValue;
        }

        /// <summary>
        /// TryParse leaves 0 in result on failure, so a missing or non-numeric value such as abc
        /// reads as 0.
        /// </summary>
        public static int GetInt(string style, string property)
        {
            string value = GetValue(style, property);
            int result;
            Int32.TryParse(value, out result);
            return result;
        }

        public static bool GetBool(string property)
        {
            return GetBool(string.Empty, property);
        }

        public static bool GetBool(string property, bool defaultValue)
        {
            return GetBool(string.Empty, property, defaultValue);
        }

        /// <summary>
        /// Follows the same rule as GetInt: an absent property gives defaultValue, while a present
        /// value that is neither true nor false gives false.
        /// </summary>
        public static bool GetBool(string style, string property, bool defaultValue)
        {
            return HasValue(style, property) ? GetBool(style, property) : defaultValue;
        }

        /// <summary>
        /// Boolean.TryParse accepts True or False in any letter case. Anything else, including a
        /// missing value, gives false.
        /// </summary>
        public static bool GetBool(string style, string property)
        {
            string value = GetValue(style, property);
            bool result;
            Boolean.TryParse(value, out result);
            return result;
        }

        public static Color GetColor(string style, string property, Color defaultColor)
        {
            return HasValue(style, property) ? GetColor(style, property) : defaultColor;
        }

        public static Color GetColor(string property)
        {
            return ParseColor(GetValue(string.Empty, property, "255, 20, 147"));
        }

        /// <summary>
        /// A missing property yields a fixed fallback colour string, which ParseColor parses like
        /// any stored value.
        /// </summary>
        public static Color GetColor(string style, string property)
        {
            return ParseColor(GetValue(style, property, "255, 20, 147"));
        }

        /// <summary>
        /// Values starting with dr are derived-colour records. Otherwise, 3 numbers give an opaque
        /// RGB colour, and 4 give alpha first, then red, green and blue, so 128, 0, 0, 255 is blue
        /// at alpha 128. Wrong counts, non-numbers and components outside 0 to 255 are logged and
        /// give DeepPink.
        /// </summary>
        private static Color ParseColor
            (
            string colorString
            )
        {
            if (colorString.StartsWith("dr"))
            {
                return ParseModifiedDerivedColor(colorString);
            }

            string[] args = colorString.Split(ValuesDelimiter);

            try
            {
                switch (args.Length)
                {
                    case 3:
                        return Color.FromArgb(Int32.Parse(args[0]), Int32.Parse(args[1]), Int32.Parse(args[2]));
                    case 4:
                        return Color.FromArgb(Int32.Parse(args[0]), Int32.Parse(args[1]),
                                              Int32.Parse(args[2]), Int32.Parse(args[3]));
                    default:
                        throw new ArgumentException("Argument colorString must have 3 or 4 integers, separated by commas.", "colorString");
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex.Message);
                return Color.DeepPink;
            }
        }

        /// <summary>
        /// Rebuilds the record from its stored text and resolves the source colour through
        /// GetColor, which may itself be derived. It then applies the modifier Repetitions times,
        /// so darker with 2 repetitions calls CreateDarkerColor twice. An unrecognised modifier, or
        /// a count of zero or less, leaves the source colour unchanged.
        /// </summary>
        private static Color ParseModifiedDerivedColor
            (
            string colorString
            )
        {
            DerivedStyleRecord record = new DerivedStyleRecord(colorString);
            Color newColor = GetColor(record.Source.Key, record.Source.Value);
            for (int repetition = 0; repetition < record.Repetitions; repetition++)
            {
                switch (record.Modifier)
                {
                    case "darker":
                        newColor = ColorUtilities.CreateDarkerColor(newColor);
                        break;
                    case "brighter":
                        newColor = ColorUtilities.CreateBrighterColor(newColor);
                        break;
                    case "grayscale":
                        newColor = ColorUtilities.CreateGrayscaleColor(newColor);
                        break;
                    case "disabled":
                        newColor = ColorUtilities.CreateDisabledColor(newColor);
                        break;
                }
            }
            // The result is written back as plain R, G, B text over the record's target property,
            // so later reads parse it directly instead of recomputing. Alpha is not part of that
            // text, so only this first call can return a non-opaque colour.
            string rgbString = String.Format("{0}, {1}, {2}", newColor.R, newColor.G, newColor.B);
            Styles[record.Property.Key][record.Property.Value] = rgbString;

            return newColor;
        }


        public static Font GetFont
            (
            string property
            )
        {
            return GetFont(string.Empty, property);
        }

        public static Font GetFont
            (
            string style,
            string property
            )
        {
            // A missing property falls back to a fixed font string, which is the same font
            // ParseFont returns on a parse error.
            return ParseFont(GetValue(style, property, "Impact, 4, Strikeout"));
        }

        public static Font GetFont
            (
            string style,
            string property, Font defaultFont
            )
        {
            return HasValue(style, property) ? GetFont(style, property) : defaultFont;
        }

        /// <summary>
        /// Expects exactly a name, a size and a style, so "Sans", 9, Bold gives Sans at 9 points in
        /// bold. Quotes are removed from the name, and the size goes through float.Parse with the
        /// current culture. Combined styles cannot be written, because an extra comma changes the
        /// part count and triggers the fallback font.
        /// </summary>
        private static Font ParseFont
            (
            string fontString
            )
        {
            string[] partsFont = fontString.Split(ValuesDelimiter);

            try
            {
                if (partsFont.Length != 3)
                {
                    throw new ArgumentException("Argument fontString must have 3 parameters, separated by commas.", "fontString");
                }

                partsFont[0] = partsFont[0].Replace("\"", string.Empty);

                return new Font(partsFont[0].Trim(),
                                float.Parse(partsFont[1]),
                                ParseFontStyle(partsFont[2]));
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex.Message);
                return new Font("Impact", 4f, FontStyle.Strikeout);
            }
        }

        /// <summary>
        /// Accepts exactly one of five names after trimming. Anything else is logged and gives
        /// Strikeout, and the font is still built with that style.
        /// </summary>
        private static FontStyle ParseFontStyle
            (
            string fontStyle
            )
        {
            try
            {
                switch (fontStyle.Trim())
                {
                    case "Regular":
                        return FontStyle.Regular;
                    case "Bold":
                        return FontStyle.Bold;
                    case "Italic":
                        return FontStyle.Italic;
                    case "Strikeout":
                        return FontStyle.Strikeout;
                    case "Underline":
                        return FontStyle.Underline;
                    default:
                        throw new ArgumentException(String.Format("{0} is not a valid FontStyle", fontStyle), "fontStyle");
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex.Message);
                return FontStyle.Strikeout;
            }
        }

        public static System.Drawing.Drawing2D.LinearGradientMode GetGradientMode
            (
            string style,
            string property,
            System.Drawing.Drawing2D.LinearGradientMode defaultValue
            )
        {
            // defaultValue is used only when the property is absent. A present value is parsed,
            // and the fallback text passed to GetValue is never reached.
            return HasValue(style, property) ? ParseGradientMode(GetValue(style, property, "BackwardDiagonal")) : defaultValue;
        }

        public static System.Drawing.Drawing2D.LinearGradientMode GetGradientMode
            (
            string style,
            string property
            )
        {
            return ParseGradientMode(GetValue(style, property, "BackwardDiagonal"));
        }

        /// <summary>
        /// Matches the four mode names exactly after trimming. Any other text is logged and gives
        /// BackwardDiagonal, the same mode that missing values fall back to.
        /// </summary>
        private static System.Drawing.Drawing2D.LinearGradientMode ParseGradientMode(string gradientString)
        {
            try
            {
                switch (gradientString.Trim())
                {
                    case "Vertical":
                        return System.Drawing.Drawing2D.LinearGradientMode.Vertical;
                    case "Horizontal":
                        return System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
                    case "ForwardDiagonal":
                        return System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
                    case "BackwardDiagonal":
                        return System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal;
                    default:
                        throw new ArgumentException(String.Format("{0} is not a valid FontStyle", gradientString), "gradientString");
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex.Message);
                return System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal;
            }
        }

        /// <summary>
        /// defaultValue covers only an absent property. A present value that is not two integers
        /// gives (0, 0).
        /// </summary>
        public static Point GetPoint(string style, string property, Point defaultValue)
        {
            return HasValue(style, property) ? ParsePoint(GetValue(style, property, "0, 0")) : defaultValue;
        }

        public static Point GetPoint(string style, string property)
        {
            return ParsePoint(GetValue(style, property, "0, 0"));
        }

        /// <summary>
        /// Reads two comma-separated integers, x then y, so 10, 20 gives (10, 20). A wrong count or
        /// a non-number is logged and gives (0, 0).
        /// </summary>
        private static Point ParsePoint
            (
            string pointString
            )
        {
            string[] partsPoint = pointString.Split(ValuesDelimiter);

            try
            {
                if (partsPoint.Length != 2)
                {
                    throw new ArgumentException("Argument pointString must have 2 parameters, separated by a comma.", "pointString");
                }

                return new Point(Int32.Parse(partsPoint[0]), Int32.Parse(partsPoint[1]));
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex.Message);
                return new Point(0, 0);
            }
        }

        public static Size GetSize(string style, string property, Size defaultValue)
        {
            return HasValue(style, property) ? ParseSize(GetValue(style, property)) : defaultValue;
        }

        /// <summary>
        /// An absent property gives 100 by 100 through the overload above. A present but malformed
        /// value gives 800 by 800 from ParseSize, so the two failures produce different sizes.
        /// </summary>
        public static Size GetSize
            (
            string style,
            string property
            )
        {
            return GetSize(style, property, new Size(100, 100));
        }

        private static Size ParseSize
            (
            string sizeString
            )
        {
            string[] partsSize = sizeString.Split(ValuesDelimiter);

            try
            {
                if (partsSize.Length != 2)
                {
                    throw new ArgumentException("Argument sizeString must have 2 parameters, separated by a comma.", "sizeString");
                }

                return new Size(Int32.Parse(partsSize[0]), Int32.Parse(partsSize[1]));
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex.Message);
                return new Size(800, 800);
            }
        }

        public static Rectangle GetRectangle
            (
            string style,
            string property
            )
        {
            return ParseRectangle(GetValue(style, property, "0, 0, 800, 800"));
        }

        /// <summary>
        /// Reads four integers in x, y, width, height order. 0, 0, 800, 800 is the value used both
        /// when the property is missing and when parsing fails.
        /// </summary>
        private static Rectangle ParseRectangle
            (
            string rectangleString
            )
        {
            string[] partsRect = rectangleString.Split(ValuesDelimiter);

            try
            {
                if (partsRect.Length != 4)
                {
                    throw new ArgumentException("Argument rectangleString must have 4 parameters, separated by commas.", "rectangleString");
                }

                return new Rectangle(Int32.Parse(partsRect[0]), Int32.Parse(partsRect[1]), Int32.Parse(partsRect[2]), Int32.Parse(partsRect[3]));
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex.Message);
                return new Rectangle(0, 0, 800, 800);
            }
        }


        public static Cursor GetCursor
            (
            string style,
            string property
            )
        {
            return GetCursor(style, property, Cursors.Arrow);
        }

        /// <summary>
        /// An absent property gives defaultCursor. A present value goes to ParseCursor even when it
        /// names no known cursor.
        /// </summary>
        public static Cursor GetCursor
            (
            string style,
            string property,
            Cursor defaultCursor
            )
        {
            return HasValue(style, property)
                       ? ParseCursor(GetValue(style, property))
                       : defaultCursor;
        }

        /// <summary>
        /// Matches three names exactly, case-sensitively. Any other text, such as hand, gives the
        /// Help cursor.
        /// </summary>
        private static Cursor ParseCursor
            (
            string cursorString
            )
        {
            switch (cursorString)
            {
                case "Hand":
                    return Cursors.Hand;
                case "Arrow":
                    return Cursors.Arrow;
                case "VSplit":
                    return Cursors.VSplit;
                default:
                    return Cursors.Help;
            }
        }

        /// <summary>
        /// An absent property gives defaultBorderStyle. A present but unknown name is logged and
        /// gives None, not the default.
        /// </summary>
        public static FormBorderStyle GetFormBorderStyle(string styleName, string borderstyle, FormBorderStyle defaultBorderStyle)
        {
            return !HasValue(styleName, borderstyle) ? defaultBorderStyle : ParseFormBorderStyle(GetValue(styleName, borderstyle));
        }

        private static FormBorderStyle ParseFormBorderStyle(string borderStyleString)
        {
            switch (borderStyleString)
            {
                case "FixedDialog":
                    return FormBorderStyle.FixedDialog;
                case "Fixed3D":
                    return FormBorderStyle.Fixed3D;
                case "FixedSingle":
                    return FormBorderStyle.FixedSingle;
                case "FixedToolWindow":
                    return FormBorderStyle.FixedToolWindow;
                case "Sizable":
                    return FormBorderStyle.Sizable;
                case "SizableToolWindow":
                    return FormBorderStyle.SizableToolWindow;
                case "None":
                    return FormBorderStyle.None;
                default:
                    LogUtilities.LogError(String.Format("Invalid borderStyle: {0}", borderStyleString));
                    return FormBorderStyle.None;
            }
        }

        /// <summary>
        /// A missing property yields the text of PaddingDefault.All, which is 3 and parses to a
        /// padding of 3 on all sides.
        /// </summary>
        public static Padding GetPadding(string style, string property)
        {
            return ParsePadding(GetValue(style, property, PaddingDefault.All.ToString()));
        }

        /// <summary>
        /// One integer pads all sides. Four integers are left, top, right and bottom, so 1, 2, 3, 4
        /// gives Left 1 and Bottom 4. Two or three values, or non-numbers, are logged and give
        /// PaddingDefault.
        /// </summary>
        private static Padding ParsePadding(string paddingString)
        {
            Padding result;
            string[] parts = paddingString.Split(ValuesDelimiter);

            try
            {
                switch (parts.Length)
                {
                    case 1:
                        result = new Padding(Int32.Parse(parts[0]));
                        break;
                    case 4:
                        result = new Padding(Int32.Parse(parts[0]), Int32.Parse(parts[1]), Int32.Parse(parts[2]), Int32.Parse(parts[3]));
                        break;
                    default:
                        throw new ArgumentException("paddingString must have 1 or 4 integers, separated by commas.");
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex.Message);
                result = PaddingDefault;
            }

            return result;
        }

        /// <summary>
        /// Skips whitespace-only lines and lines that start with // after trimming. A // later in a
        /// line is not treated as a comment and stays part of the line.
        /// </summary>
        private static bool BlankLine(string line)
        {
            return (line.Trim() == string.Empty) || line.Trim().StartsWith("//");
        }
        #endregion

        #region StartupMethods

        /// <summary>
        /// A file beside the assembly overrides the embedded copy. LoadStyles disposes whichever
        /// stream is returned.
        /// </summary>
        private static Stream StylesStream
        {
            get
            {
                return !File.Exists(StylesFile)
                           ? EmbeddedStylesStream
                           : new FileStream(StylesFile, FileMode.Open, FileAccess.Read);
            }
        }

        private static Stream EmbeddedStylesStream
        {
            get
            {
                // Null when the assembly has no resource by this name, which LoadStyles treats as
                // nothing to load.
                return Assembly.GetExecutingAssembly().GetManifestResourceStream("Priberex.Merced.Outlook.UiStyles.txt");
            }
        }

        #endregion

        #region Animations

        /// <summary>
        /// Reads an integer from the Animations style. Missing or non-numeric values give 0.
        /// </summary>
        internal static int GetAnimationValue(string p)
        {
            return GetInt(AnimationStyle, p);
        }

        /// <summary>
        /// True only when the Animations style sets UseAnimations to true and the add-in options
        /// enable animations. A missing style value counts as false.
        /// </summary>
        public static bool UseAnimations
        {
            get
            {
                return GetBool(AnimationStyle, "UseAnimations") &&
                       MercedAddIn.Context.OptionsManager.EnableAnimations;
            }
        }

        #endregion

        #region Scaling Factors

        /// <summary>
        /// Set once by the static constructor from the native scaling queries and read-only
        /// afterwards.
        /// </summary>
        public static readonly double HorizontalScalingFactor;
        public static readonly double VerticalScalingFactor;

        #endregion

        #region Private

        /// <summary>
        /// Scratch list that the parsing methods share during one LoadStyles call. LoadStyles
        /// consumes it through SetDerivedStyles and clears it at the end.
        /// </summary>
        private static readonly List<DerivedStyleRecord> DerivedRecords = new List<DerivedStyleRecord>();

        #endregion
    }
}
