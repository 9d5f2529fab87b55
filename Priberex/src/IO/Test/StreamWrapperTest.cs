using System;
using System.IO;
using System.Linq;
using Xunit;
using Priberex.IO;

namespace Priberex.IO.Test
{
	public class StreamWrapperTest
	{
		//arbitrary test values
		private const int CopyBlockSize = 1024 * 5;
		private const int StreamSize = (1024 * 5) + 123;

		private static Random __rnd = new Random();

		private readonly byte[] _randomBytes;	//initial source data buffer (will be copied to source stream)

		public StreamWrapperTest()
		{
			//setup our buffer
			_randomBytes = new byte[StreamSize];
			__rnd.NextBytes(_randomBytes);
		}

		[Fact]
		public void Dispose_IsSuppressedByDefault()
		{
			//arrange/act
			using (var outerStream = new MemoryStream(_randomBytes))
			{
				var buffer = new byte[1];
				// Without the second argument, disposing the wrapper must leave the inner stream
				// open.
				using (var innerStream = new StreamWrapper(outerStream))	//Note: NOT passing disposeInner = true
				{
					innerStream.Read(buffer, 0, buffer.Length);
				}

				//assert
				outerStream.Seek(0, SeekOrigin.Begin);	//should be OK (didn't dispose)

				var helperBuffer = new byte[1];
				outerStream.Read(helperBuffer, 0, helperBuffer.Length);
				// The first byte read through the wrapper must match the first byte of the inner
				// stream.
				Assert.Equal(helperBuffer, buffer);
			}
		}

		[Fact]
		public void Dispose_DelegatedIfSpecified()
		{
			//arrange/act
			using (var outerStream = new MemoryStream(_randomBytes))
			{
				using (var innerStream = new StreamWrapper(outerStream, true))	//Note: passing disposeInner = true
				{
				}

				//assert
				Assert.Throws(typeof(ObjectDisposedException), () => outerStream.Seek(0, SeekOrigin.Begin));	//should throw (since disposed above)
			}
		}

		[Fact]
		public void Basic_ReadTest()
		{
			//arrange
			var buffer = new byte[_randomBytes.Length];

			//act
			using (var stream = new MemoryStream(_randomBytes))
			using (var target = new StreamWrapper(stream, true))
			{
				//read from the wrapper	
				target.Read(buffer, 0, buffer.Length);
				Assert.Equal(_randomBytes, buffer);

				//read again (wrapper AND underlying strean should both be EOF)
				var moreBuffer = new byte[1];
				var wrapperNumBytesRead = target.Read(moreBuffer, 0, moreBuffer.Length);
				Assert.Equal(0, wrapperNumBytesRead);

				var streamNumBytesRead = stream.Read(moreBuffer, 0, moreBuffer.Length);
				Assert.Equal(0, streamNumBytesRead);
			}
		}

		[Fact]
		public void Basic_WriteTest()
		{
			//arrange
			//act
			using (var stream = new MemoryStream(_randomBytes))
			using (var target = new StreamWrapper(stream, true))
			{
				// Overwrites the same bytes in place, so the content must come out unchanged.
				target.Write(_randomBytes, 0, _randomBytes.Length);

				//assert
				Assert.Equal(_randomBytes, stream.ToArray());
			}
		}
	}
}
