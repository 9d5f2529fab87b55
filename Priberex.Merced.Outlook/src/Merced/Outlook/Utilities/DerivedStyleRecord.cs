/*
 * Holds one derived-style rule parsed from a colon-separated text record, and can write it back in
 * the same "dr:" form.
 */
namespace Priberex.Merced.Outlook.Utilities {
  using System.Collections.Generic;
  using Priberex.Merced.Utilities;

  public class DerivedStyleRecord {
		public KeyValuePair<string, string> Property;
		public KeyValuePair<string, string> Source;
		public string Modifier;
		public int Repetitions;

		public DerivedStyleRecord() {}

		public DerivedStyleRecord(string stringRecord) {
			// The first field is skipped. For example, "dr:[Panel, Color]:[Base, Color]:darker:2"
			// gives Property (Panel, Color), Source (Base, Color), Modifier "darker" and
			// Repetitions 2. Fewer than five fields throws IndexOutOfRangeException, and a count
			// that is not a number throws FormatException.
			string[] parts = stringRecord.Split(':');
			Property = CreateKeyValuePair(parts[1]);
			Source = CreateKeyValuePair(parts[2]);
			Modifier = ValidModifier(parts[3]);
			Repetitions = int.Parse(parts[4]);
		}

    private static KeyValuePair<string, string> CreateKeyValuePair(string kvp) {
      // Drops the first and last characters, the brackets, before splitting on the comma.
      kvp = kvp.Substring(1, kvp.Length - 2);
      string[] parts = kvp.Split(',');
      return new KeyValuePair<string, string>(parts[0].Trim(), parts[1].Trim());
    }

		public override string ToString() {
			// A KeyValuePair prints as "[key, value]", which is the form CreateKeyValuePair
			// strips, so the output parses back.
			return string.Format("dr:{0}:{1}:{2}:{3}", Property, Source, Modifier, Repetitions);
		}

    public static string ValidModifier(string modifier) {
			// Lowercasing makes the modifier match case-insensitively and sets the case of the
			// value returned.
			modifier = modifier.ToLower();
			switch (modifier) {
				case "darker":
				case "brighter":
				case "grayscale":
				case "disabled":
					return modifier;
			}

			// An empty or "derived" modifier becomes empty without logging; any other unknown
			// value is logged and then also becomes empty.
			if (modifier != string.Empty && modifier != "derived")
				LogUtilities.LogError(string.Format("Invalid Modifier: {0}", modifier));
			return string.Empty;
		}
	}
}
