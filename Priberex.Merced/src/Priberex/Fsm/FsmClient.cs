/*
 * Client for the separate host process named in the base constructor. Each call builds an XML
 * request and hands it to the base Client to execute. For pattern lookup, the XML reply is mapped
 * into PatternLocation objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Priberex.Host;
using Priberex.Merced.Utilities;

namespace Priberex.Fsm {
	public sealed class FsmClient : Client {
		#region Constructors

		public FsmClient()
			: base("Priberex.Fsm.Host.exe") {
		}

		#endregion

		#region Public Methods

		public void LoadDefined(string name, string fileName) {
			LoadDefined(name, fileName, null);
		}

		public void LoadDefined(string name, string fileName, FsmNetworkSettings settings) {
			var request = new XElement("LoadDefined",
							new XElement("Name", name),
							new XElement("FileName", fileName));

			if (settings != null &&
				settings.TryPostProcessHandler != null) {
				// Only the name of the handler's declaring type goes into the request; the
				// delegate itself is not sent.
				request.Add(new XElement("TryPostProcessType", settings.TryPostProcessHandler.Method.DeclaringType.Name));
			}

			ExecuteOnRecycle(request);
		}

		public IEnumerable<PatternLocation> ApplyAndLocatePatterns(string name, string content) {
			return ApplyAndLocatePatterns(name, Encoding.UTF8.GetBytes(content));
		}

		public IEnumerable<PatternLocation> ApplyAndLocatePatterns(string name, byte[] contentUtf8Bytes) {
			// The request states the byte count and the raw UTF-8 bytes are written after it; the
			// Select is deferred, so reply elements are parsed only when the result is enumerated.
			return Execute(new XElement("ApplyAndLocatePatterns",
						new XElement("Name", name),
						new XElement("TextUtf8SizeBytes", contentUtf8Bytes.Length)),
						stream => stream.Write(contentUtf8Bytes, 0, contentUtf8Bytes.Length))
					.Elements("Location")
					.Select(l => new PatternLocation(int.Parse(l.Element("Offset").Value),
															int.Parse(l.Element("Length").Value),
															l.Element("Match").Value,
															l.Element("Tag").Value));
		}

		public void UnionWithPairs(string name, IEnumerable<KeyValuePair<string, string>> pairs) {
			Execute(new XElement("UnionWithPairs",
						new XElement("Name", name),
						pairs.Select(p => new XElement("Pair",
											new XElement("Tag", p.Key), 
											new XElement("Match", StringUtilities.XmlClean(p.Value))))));
		}
		#endregion
	}
}
