/*
 * Holds the recursion limit a FsmContext applies when its native context is created; the
 * parameterless form and Default use -1, which Ensure treats as leaving the library's own limit.
 */
namespace Priberex.Fsm {
	public sealed class FsmContextSettings {
		#region Public Static Fields

		public static readonly FsmContextSettings Default = new FsmContextSettings();

		#endregion

		#region Private Fields

		private readonly int _maximumRecursionDepth;

		#endregion

		#region Constructors

		public FsmContextSettings()
			: this(-1) {
		}

		public FsmContextSettings(int maximumRecursionDepth) {
			_maximumRecursionDepth = maximumRecursionDepth;
		}

		#endregion

		#region Properties

		public int MaximumRecursionDepth {
			get { return _maximumRecursionDepth; }
		}

		#endregion
	}
}
