/*
 * Checks block-wise stream copying, including a CopyTo overload that stops after a byte limit.
 * Each test fills 5243 random bytes (5 × 1024 + 123, so the data is not a whole number of
 * 5120-byte blocks). ExecuteWithSourceAndTarget runs the copy from a memory stream over those
 * bytes into an empty one and returns what the target received.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using Priberex.IO;

namespace Priberex.Merced.Utilities.Test
{
	public class StreamExtensionsTest
	{
		//arbitrary test values
		private const int CopyBlockSize = 1024 * 5;
		private const int StreamSize = (1024 * 5) + 123;

		private static Random __rnd = new Random();

		private readonly byte[] _randomBytes;	//initial source data buffer (will be copied to source stream)

		public StreamExtensionsTest()
		{
			//setup our buffer
			_randomBytes = new byte[StreamSize];
			__rnd.NextBytes(_randomBytes);
		}

		[Fact]
		public void CopyTo_Default_CopiesAllBytes()
		{
			//arrange/act
			var resultBytes = ExecuteWithSourceAndTarget((s, t) => s.CopyTo(t, CopyBlockSize));

			//assert
			Assert.Equal(_randomBytes, resultBytes);
		}

		[Fact]
		public void CopyTo_MaxSpecified_LeavesRemainingSourceStreamBytesAlone()
		{
			//arrange 
			var numDesiredRemainingBytes = _randomBytes.Length/4;
			// With 5243 bytes, 1310 stay behind and 3933 are copied, which is less than one
			// 5120-byte block, so the limit has to cut the first block short.
			var maxBytesToCopy = _randomBytes.Length - numDesiredRemainingBytes;
			var expectedCopiedBytes = _randomBytes.Take(maxBytesToCopy).ToArray();
			var expectedUntouchedBytes = _randomBytes.Skip(maxBytesToCopy).ToArray();
			var untouchedBytes = new byte[numDesiredRemainingBytes];

			//act
			var copiedBytes = ExecuteWithSourceAndTarget((s, t) =>
			{
				s.CopyTo(t, CopyBlockSize, maxBytesToCopy);

				//read the part of the source stream we don't expect to have copied
				s.Read(untouchedBytes, 0, numDesiredRemainingBytes);
			});

			//assert
			Assert.Equal(expectedCopiedBytes, copiedBytes);
			// This passes only if the limited copy left the source position exactly at byte 3933.
			Assert.Equal(expectedUntouchedBytes, untouchedBytes);
		}

		private byte[] ExecuteWithSourceAndTarget(Action<Stream, Stream> performCopyAction)
		{
			byte[] resultBytes;
			using (var source = new MemoryStream(_randomBytes))
			using (var target = new MemoryStream())
			{
				performCopyAction(source, target);
				resultBytes = target.ToArray();
			}
			return resultBytes;
		}
	}
}
