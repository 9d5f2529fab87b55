namespace Priberex.Merced.Core
{
	public partial struct Identity
	{
		/// <summary>
		/// Orders byte by byte; when one array is a prefix of the other, the shorter comes first.
		/// </summary>
		private static int Compare(byte[] bytes0, byte[] bytes1)
		{
			for (int i = 0; i < bytes0.Length && i < bytes1.Length; i++)
			{
				if (bytes0[i] != bytes1[i])
				{
					return bytes0[i] < bytes1[i] ? -1 : 1;
				}
			}
			return bytes0.Length.CompareTo(bytes1.Length);
		}
	}
}
