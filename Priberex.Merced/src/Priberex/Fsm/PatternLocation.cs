/*
 * Immutable record of one pattern match parsed from library or host output: offset, length,
 * matched text and tag.
 */
namespace Priberex.Fsm {
	public class PatternLocation {
		#region Public Fields

		public readonly int Offset;

		public readonly int Length;

		public readonly string Match;

		public readonly string Tag;

		#endregion

		#region Constructors

		public PatternLocation(int offset, int length, string match, string tag) {
			Offset = offset;

			Length = length;

			Match = match;

			Tag = tag;
		}

		#endregion
	}
}
