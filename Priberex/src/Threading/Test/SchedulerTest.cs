/*
 * Constants shared by all parts of the partial SchedulerTest class.
 */
namespace Priberex.Threading.Test
{
	using Xunit;

	public sealed partial class SchedulerTest : SchedulerTestBase
	{
		#region Constants

		private const int TotalCount = 10;
		private const int ManyThreadsCount = 10;

		#endregion
	}
}
