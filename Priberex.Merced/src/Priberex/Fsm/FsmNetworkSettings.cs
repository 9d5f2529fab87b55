/*
 * Holds an optional TryPostProcessHandler that FsmNetwork applies to each located pattern and
 * whose declaring type name FsmClient sends to the host; Default has none, so every record is
 * kept.
 */
namespace Priberex.Fsm {
	public class FsmNetworkSettings {
		#region Public Static Fields

		public static readonly FsmNetworkSettings Default = new FsmNetworkSettings();

		#endregion

		#region Private Fields

		private readonly TryPostProcessHandler _tryPostProcessHandler;

		#endregion

		#region Constructors

		public FsmNetworkSettings()
			: this(null) {
		}

		public FsmNetworkSettings(TryPostProcessHandler tryPostProcessHandler) {
			_tryPostProcessHandler = tryPostProcessHandler;
		}

		#endregion

		#region Public Properties

		public TryPostProcessHandler TryPostProcessHandler {
			get { return _tryPostProcessHandler; }
		}

		#endregion
	}
}
