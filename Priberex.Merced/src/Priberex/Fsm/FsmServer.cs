/*
 * Runs a pipe server that tags text. It handles three kinds of request: locating patterns, loading
 * a named network from a file, and adding tag-and-match pairs to named dynamic sets. Most built-in
 * taggers and every dynamic set are built over one shared byte buffer, and each request's text is
 * written into that buffer's input region before tagging. ApplyAndLocatePatterns looks a name up
 * first among dynamic groups, then among built-in taggers, then among networks loaded by
 * LoadDefined. So a name added through UnionWithPairs hides a built-in tagger of the same name.
 * The server thread logs unhandled exceptions and, when it ends, disposes the loaded networks and
 * the context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Priberex.Host;
using Priberex.Merced.Text;
using Priberex.Merced.Text.FsmPostpro;
using Priberex.Merced.Utilities;
using Priberex.Reporting;

namespace Priberex.Fsm
{
    public sealed class FsmServer : Server
    {
        #region Private Constants

        /// <summary>
        /// Stack size given to the thread made by CreateThread: 8 * 1024 * 1024 = 8,388,608 bytes.
        /// </summary>
        private const int ThreadMaximumStackSizeBytes = 8 * 1024 * 1024;
        /// <summary>
        /// Recursion limit put into the context settings; every network in this class is loaded
        /// into that one context.
        /// </summary>
        private const int MaximumRecursionDepth = 2000;
        /// <summary>
        /// Size of the input region in the shared buffer (1 MiB). It is also the largest text size
        /// the network branch of ApplyAndLocatePatterns accepts.
        /// </summary>
        private const int TaggerInputLength = 1 * 1024 * 1024;
        /// <summary>
        /// Size of the reserved region that backs the DynamicExtent handed to every
        /// DynamicSetTagger.
        /// </summary>
        private const int TaggerReservedLength = 1 * 1024 * 1024;

        #endregion

        #region Private Fields

        /// <summary>
        /// Shared by the built-in postpro networks and by every network from LoadDefined; disposed
        /// when the server thread ends.
        /// </summary>
        private readonly FsmContext _context;
        /// <summary>
        /// Built-in taggers keyed by request name; filled once in the constructor and not changed
        /// after.
        /// </summary>
        private readonly Dictionary<string, ITagger> _taggers;
        /// <summary>
        /// _inputExtent, _dynamicExtent and _bufferBytes are kept so that DynamicSetTaggers made
        /// later sit over the same buffer and regions as the built-in taggers.
        /// </summary>
        private readonly Extent _inputExtent;
        /// <summary>
        /// Writes request text into the input region and returns the length the taggers then scan
        /// from offset 0.
        /// </summary>
        private readonly InputReader _inputReader;
        private readonly DynamicExtent _dynamicExtent;
        private readonly byte[] _bufferBytes;
        /// <summary>
        /// Networks loaded by LoadDefined requests, by name; the postpro networks built in
        /// InitializeTaggers are not held here.
        /// </summary>
        private readonly Dictionary<string, FsmNetwork> _networks;
        /// <summary>
        /// Request name to tag to tagger; filled only by UnionWithPairs.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, DynamicSetTagger>> _dynamicTaggerGroups;

        #endregion

        #region Public Constructors

        public FsmServer(string pipeName)
            : base(pipeName)
        {
            // The context has to exist before InitializeTaggers runs, because that method loads
            // the built-in postpro networks into it.
            _context = new FsmContext(new FsmContextSettings(MaximumRecursionDepth));
            _taggers = InitializeTaggers(_context, out _inputExtent, out _inputReader, out _dynamicExtent, out _bufferBytes);
            _networks = new Dictionary<string, FsmNetwork>();
            _dynamicTaggerGroups = new Dictionary<string, Dictionary<string, DynamicSetTagger>>();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Dispatches on the element's local name. Only ApplyAndLocatePatterns returns a reply and
        /// reads readStream. LoadDefined and UnionWithPairs return null, and so does any other
        /// name, which is otherwise ignored.
        /// </summary>
        protected override XElement Handle(XElement request, Stream readStream)
        {
            if (request.Name.LocalName == "ApplyAndLocatePatterns")
            {
                return ApplyAndLocatePatterns(request, readStream);
            }

            if (request.Name.LocalName == "LoadDefined")
            {
                LoadDefined(request);
            }
            else if (request.Name.LocalName == "UnionWithPairs")
            {
                UnionWithPairs(request);
            }

            return null;
        }

        /// <summary>
        /// Wraps the server loop so that an exception from threadStart is logged instead of
        /// escaping. The finally block then disposes the shared FSM state however the loop ended.
        /// </summary>
        protected override Thread CreateThread(ThreadStart threadStart)
        {
            return new Thread(
                delegate()
                {
                    try
                    {
                        try
                        {
                            threadStart();
                        }
                        catch (Exception e)
                        {
                            // The local log file is written first, so a failure in the report path
                            // below still leaves a record.
                            LogException(e);

                            try
                            {
                                var clientId = ClientIdUtilities.ClientId;
                                var errorLogEnabled = RegistryUtilities.GetUserSettingsValue("ErrorLog.Enabled", 1);

                                // An XML error report is written only when the user setting is
                                // above zero.
                                if (errorLogEnabled > 0)
                                {
                                    XmlErrorReportLogger.Log(e, clientId, Guid.NewGuid(), null, null, null, ReportingMode.Log, false);
                                }
                            }
                            catch (Exception e2)
                            {
                                // A failure while reporting is also logged locally and swallowed,
                                // so neither exception leaves the thread.
                                LogException(e2);
                            }
                        }
                    }
                    finally
                    {
                        // Runs on every exit: each network loaded by LoadDefined is disposed
                        // first, then the context they share.
                        foreach (var network in _networks.Values)
                        {
                            network.Dispose();
                        }

                        _context.Dispose();
                    }
                }, ThreadMaximumStackSizeBytes)
                {
                    Priority = ThreadPriority.Lowest
                };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Appends the exception's full type name, message and stack trace, each followed by CRLF,
        /// as UTF-8 to a log file in the local directory.
        /// </summary>
        private static void LogException(Exception e)
        {
            File.AppendAllText(
                Path.Combine(FileUtilities.GetLocalDirectoryPath(), "Priberex.Fsm.Host.errlog.txt"),
                string.Format(
                    "{0}\r\n{1}\r\n{2}\r\n",
                    e.GetType().FullName,
                    e.Message,
                    e.StackTrace),
                Encoding.UTF8);
        }

        /// <summary>
        /// Replies with a Locations element holding one Location (Match, Tag, Offset, Length) per
        /// hit. Each Match has XML-invalid content cleaned and its line breaks turned into spaces.
        /// TextUtf8SizeBytes bytes of text follow the request on readStream.
        /// </summary>
        private XElement ApplyAndLocatePatterns(XElement request, Stream readStream)
        {
            var name = request.Element("Name").Value;
            // Int32.Parse throws FormatException if the size is not a number.
            var textUtf8SizeBytes = Int32.Parse(request.Element("TextUtf8SizeBytes").Value);
            var locationsElement = new XElement("Locations");
            Dictionary<string, DynamicSetTagger> dynamicTaggerGroup;
            ITagger tagger;

            if (_dynamicTaggerGroups.TryGetValue(name, out dynamicTaggerGroup))
            {
                // The text is loaded into the shared input region once, and every tagger in the
                // group scans the same range from 0 to inputLength.
                var inputLength = _inputReader.Read(readStream, textUtf8SizeBytes);

                // Results come grouped by tag, in the group dictionary's enumeration order.
                foreach (var dynamicTagger in dynamicTaggerGroup.Values)
                {
                    foreach (var location in dynamicTagger.Apply(0, inputLength))
                    {
                        locationsElement.Add(new XElement(
                            "Location",
                            new XElement("Match", NormalizeNewLines(StringUtilities.XmlClean(location.Output))),
                            new XElement("Tag", location.Tag),
                            new XElement("Offset", location.Offset),
                            new XElement("Length", location.Length)));
                    }
                }
            }
            else if (_taggers.TryGetValue(name, out tagger))
            {
                // The extension method reads the stream into the input region and then applies the
                // tagger from offset 0.
                foreach (var location in tagger.Apply(_inputReader, readStream, textUtf8SizeBytes))
                {
                    locationsElement.Add(new XElement(
                        "Location",
                        new XElement("Match", NormalizeNewLines(StringUtilities.XmlClean(location.Output))),
                        new XElement("Tag", location.Tag),
                        new XElement("Offset", location.Offset),
                        new XElement("Length", location.Length)));
                }
            }
            else
            {
                // Bounds the byte array below: the size must be from 0 to 1,048,576 inclusive.
                if (textUtf8SizeBytes < 0 || textUtf8SizeBytes > TaggerInputLength)
                {
                    throw new InvalidDataException("TextUtf8SizeBytes is out of range.");
                }

                var bytes = new byte[textUtf8SizeBytes];
                var bytesRead = 0;

                // Stream.Read may return fewer bytes than asked, so this loops until the full size
                // has arrived. A return of 0 means the stream ended early.
                while (bytesRead < textUtf8SizeBytes)
                {
                    var count = readStream.Read(bytes, bytesRead, textUtf8SizeBytes - bytesRead);

                    if (count <= 0)
                    {
                        throw new EndOfStreamException();
                    }

                    bytesRead += count;
                }
                FsmNetwork network;

                // The bytes were drained before this lookup, so an unknown name still consumes its
                // text and gets an empty Locations element.
                if (_networks.TryGetValue(name, out network))
                {
                    foreach (var location in network.ApplyAndLocatePatterns(bytes))
                    {
                        // Network locations carry their text in Match, whereas tagger locations
                        // carry it in Output.
                        locationsElement.Add(new XElement(
                            "Location",
                            new XElement("Match", NormalizeNewLines(StringUtilities.XmlClean(location.Match))),
                            new XElement("Tag", location.Tag),
                            new XElement("Offset", location.Offset),
                            new XElement("Length", location.Length)));
                    }
                }
            }

            return locationsElement;
        }

        /// <summary>
        /// Adds each Pair's Match to the dynamic tagger for its Tag under the request Name,
        /// creating the group and taggers as needed. For example, pairs (A, x), (A, y) and (B, z)
        /// under N leave group N with tagger A holding x and y, and tagger B holding z. A Pair
        /// lacking Tag or Match throws NullReferenceException on .Value.
        /// </summary>
        private void UnionWithPairs(XElement request)
        {
            var name = request.Element("Name").Value;
            Dictionary<string, DynamicSetTagger> dynamicTaggerGroup;

            if (!_dynamicTaggerGroups.TryGetValue(name, out dynamicTaggerGroup))
            {
                dynamicTaggerGroup = new Dictionary<string, DynamicSetTagger>();
                _dynamicTaggerGroups.Add(name, dynamicTaggerGroup);
            }

            foreach (var pair in request.Elements("Pair"))
            {
                var tag = pair.Element("Tag").Value;
                var match = pair.Element("Match").Value;
                DynamicSetTagger dynamicTagger;

                if (!dynamicTaggerGroup.TryGetValue(tag, out dynamicTagger))
                {
                    // All dynamic taggers share the server's buffer, input extent and dynamic
                    // extent.
                    dynamicTagger = new DynamicSetTagger(_bufferBytes, _inputExtent, _dynamicExtent, tag);
                    dynamicTaggerGroup.Add(tag, dynamicTagger);
                }

                dynamicTagger.TryAddMatch(match);
            }
        }

        /// <summary>
        /// Loads a network from FileName into the shared context under Name. If a
        /// TryPostProcessType element is present, the network also gets a post-process handler
        /// resolved by reflection.
        /// </summary>
        private void LoadDefined(XElement request)
        {
            var name = request.Element("Name").Value;
            var fileName = request.Element("FileName").Value;
            var tryPostProcessTypeElement = request.Element("TryPostProcessType");
            TryPostProcessHandler tryPostProcessHandler = null;

            if (tryPostProcessTypeElement != null)
            {
                // The type name is resolved only within this assembly's Priberex.Fsm namespace.
                var tryPostProcessType = typeof(FsmServer).Assembly.GetType("Priberex.Fsm." + tryPostProcessTypeElement.Value);
                // If no such type exists, GetType returns null and this call throws. Invoke below
                // passes a null target, so TryPostProcess must be static and return bool.
                var postProcessMethodInfo = tryPostProcessType.GetMethod("TryPostProcess");

                tryPostProcessHandler = new TryPostProcessHandler(
                    delegate(ref string tag, ref string match)
                    {
                        // Reflection writes ref parameters back into the argument array, so tag
                        // and match are copied out of it after Invoke.
                        var postProcessArgs = new object[] { tag, match };
                        var result = (bool)postProcessMethodInfo.Invoke(null, postProcessArgs);
                        tag = (string)postProcessArgs[0];
                        match = (string)postProcessArgs[1];

                        return result;
                    });
            }

            var network = FsmNetwork.LoadDefined(_context, name, fileName, new FsmNetworkSettings(tryPostProcessHandler));

            // A null result is not stored; a non-null one replaces any network already under that
            // name.
            if (network != null)
            {
                _networks[name] = network;
            }
        }

        /// <summary>
        /// Lays out one shared byte buffer holding the word and name set files plus two 1 MiB
        /// reserved regions. It then builds the named built-in taggers over it and returns the
        /// buffer, input region and dynamic region through the out parameters.
        /// </summary>
        private static Dictionary<string, ITagger> InitializeTaggers(
            FsmContext context, 
            out Extent inputExtent, 
            out InputReader inputReader, 
            out DynamicExtent dynamicExtent,
            out byte[] bufferBytes)
        {
            var taggers = new Dictionary<string, ITagger>();

            // These locals are filled by the allocation callbacks below, not here.
            Extent[] organizationDnsDomainToOrganizationSegments = null;
            Extent[] organizationKeySegments = null;
            Extent[] organizationTagSegments = null;
            Extent[] topicKeySegments = null;
            Extent[] topicTagSegments = null;
            Extent[] unambiguousFirstNamesSegments = null;
            Extent[] unambiguousLastNamesSegments = null;
            Extent[] ambiguousFirstNamesSegments = null;
            Extent[] ambiguousLastNamesSegments = null;
            Extent[] dictionaryWordsSegments = null;
            Extent[] upperDictionaryWordsSegments = null;
            Extent[] citySegments = null;
            Extent[] unambiguousCitySegments = null;
            Extent input = null;
            Extent reserved = null;

            // Each file allocation's callback stores its extents in one of the locals above. The
            // last two allocations reserve the input region and the dynamic region.
            var extentAllocations = new IExtentAllocation[]
                {
                    new FileSegmentsExtentAllocation(@"Networks\OrganizationDnsDomainToOrganization.key", s => organizationDnsDomainToOrganizationSegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\Organization.key", s => organizationKeySegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\Organization.tag", s => organizationTagSegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\Topic.key", s => topicKeySegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\Topic.tag", s => topicTagSegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\UnambiguousFirstNames", s => unambiguousFirstNamesSegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\UnambiguousLastNames", s => unambiguousLastNamesSegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\AmbiguousFirstNames", s => ambiguousFirstNamesSegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\AmbiguousLastNames", s => ambiguousLastNamesSegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\DictionaryWords", s => dictionaryWordsSegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\UpperDictionaryWords", s => upperDictionaryWordsSegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\City", s => citySegments = s.ToArray()),
                    new FileSegmentsExtentAllocation(@"Networks\UnambiguousCity", s => unambiguousCitySegments = s.ToArray()),
                    new ReservedExtentAllocation(TaggerInputLength, e => input = e),
                    new ReservedExtentAllocation(TaggerReservedLength, e => reserved = e)
                };

            // The locals are read right after this line, so the code relies on this constructor
            // having run every callback; input and reserved are used with no null check.
            var extentBuffer = new ExtentBuffer(extentAllocations);

            inputReader = new InputReader(extentBuffer.Bytes, input);
            inputExtent = input;
            // DynamicExtent covers exactly the reserved region: it starts at reserved.Offset and
            // spans TaggerReservedLength bytes.
            dynamicExtent = new DynamicExtent(reserved.Offset, reserved.Length);
            bufferBytes = extentBuffer.Bytes;

            // This file mapper is passed as both the key mapper and the tag mapper for the
            // DNS-domain tagger.
            var organizationMapper = new FileMapper(@"Networks\OrganizationDnsDomainToOrganization.map");

            // Searches the DNS-domain segments but maps through the organization key and tag
            // segments; it uses the same URI prefix as the Organization tagger.
            taggers["OrganizationDnsDomainToOrganization"] = new MapTagger(
                extentBuffer.Bytes,
                input,
                organizationDnsDomainToOrganizationSegments,
                organizationKeySegments,
                organizationMapper.Map,
                organizationTagSegments,
                organizationMapper.Map,
                @"http://schema.merced.priberex.com/Core/2009/Class/Organization#http://dbpedia.org/resource/");
            // The organization key segments serve both as the search set and as the keys, with
            // DirectMapper in place of the file mapper.
            taggers["Organization"] = new MapTagger(
                extentBuffer.Bytes,
                input,
                organizationKeySegments,
                organizationKeySegments,
                DirectMapper.Map,
                organizationTagSegments,
                DirectMapper.Map,
                @"http://schema.merced.priberex.com/Core/2009/Class/Organization#http://dbpedia.org/resource/");
            taggers["Topic"] = new MapTagger(
                extentBuffer.Bytes,
                input,
                topicKeySegments,
                topicKeySegments,
                DirectMapper.Map,
                topicTagSegments,
                DirectMapper.Map,
                @"http://schema.merced.priberex.com/Core/2009/Class/Topic#http://dbpedia.org/resource/");
            // This tagger and the ones below each load their own postpro network into the shared
            // context; those networks are not in _networks.
            taggers["Person"] = new PersonTagger(
                extentBuffer.Bytes,
                input,
                unambiguousFirstNamesSegments,
                unambiguousLastNamesSegments,
                ambiguousFirstNamesSegments,
                ambiguousLastNamesSegments,
                dictionaryWordsSegments,
                FsmNetwork.LoadDefined(context, "Person", @"Networks\PersonPostpro.net"));
            // Kept in a local because the CapitalizedSequence tagger is also given it.
            var abbreviationTagger = new AbbreviationTagger(
                extentBuffer.Bytes,
                input,
                dictionaryWordsSegments,
                upperDictionaryWordsSegments,
                unambiguousFirstNamesSegments,
                unambiguousLastNamesSegments,
                FsmNetwork.LoadDefined(context, "Abbreviation", @"Networks\AbbreviationPostpro.net"));
            taggers["Abbreviation"] = abbreviationTagger;
            taggers["Location"] = new LocationTagger(
                extentBuffer.Bytes,
                input,
                citySegments,
                unambiguousCitySegments,
                FsmNetwork.LoadDefined(context, "Location", @"Networks\LocationPostpro.net"));
            taggers["StreetAddress"] = new StreetAddressTagger(
                extentBuffer.Bytes,
                input,
                citySegments,
                FsmNetwork.LoadDefined(context, "StreetAddress", @"Networks\StreetAddressPostpro.net"));
            // Only this postpro network gets a post-process handler here, bound directly to
            // CapitalizedSequenceMethods.TryPostProcess rather than found by reflection as in
            // LoadDefined.
            taggers["CapitalizedSequence"] = new CapitalizedSequenceTagger(
                FsmNetwork.LoadDefined(
                    context,
                    "CapitalizedSequence",
                    @"Networks\CapitalizedSequencePostpro.net",
                    new FsmNetworkSettings(new TryPostProcessHandler(CapitalizedSequenceMethods.TryPostProcess))),
                abbreviationTagger);

            return taggers;
        }

        /// <summary>
        /// The CRLF pair is replaced first so that it becomes one space: "a\r\nb" gives "a b",
        /// whereas replacing "\r" first would give "a  b".
        /// </summary>
        private static string NormalizeNewLines(string text)
        {
            return text.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
        }

        #endregion
    }
}
