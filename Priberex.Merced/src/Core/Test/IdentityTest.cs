/*
 * Checks that Identity.Hash gives the same result for the same random bytes however they are
 * supplied: as a byte array, a MemoryStream whose buffer is exposed, a MemoryStream whose buffer
 * is hidden, or a FileStream over a temp file. Each comparison runs twice, once per array size,
 * through a shared implementation method that the Fact methods call.
 */
using System;
using System.IO;
using Xunit;

namespace Priberex.Merced.Core.Test
{
	public class IdentityTest
	{
		private const string SomeExtraDataToHash = "This is a string that will also be part of the hash";
		/// <summary>
		/// Two input sizes, 51200 and 256000 bytes, so every equivalence is checked on a smaller
		/// and a larger input.
		/// </summary>
		private const int OneSegmentArraySize = 51200;
		private const int MultiSegmentArraySize = 256000; 

		#region Hash Tests

		[Fact]
		public void Hash_MemoryStreamIsPubliclyVisibleSameAsByteHash_OneSegment()
		{
			Hash_MemoryStreamIsPubliclyVisibleSameAsByteHashImpl( OneSegmentArraySize );
		}

		[Fact]
		public void Hash_MemoryStreamIsPubliclyVisibleSameAsByteHash_MultiSegment()
		{
			Hash_MemoryStreamIsPubliclyVisibleSameAsByteHashImpl( MultiSegmentArraySize );
		}

		/// <summary>
		/// Shared and unseeded, so each run hashes different data. A failure may therefore depend
		/// on the particular bytes drawn.
		/// </summary>
		private static readonly Random __rnd = new Random();
		/// <summary>
		/// Has no Fact attribute, so xUnit runs it only through the two Fact methods that pass it a
		/// size.
		/// </summary>
		public void Hash_MemoryStreamIsPubliclyVisibleSameAsByteHashImpl( int arraySize )
		{
			var someBytes = new byte[ arraySize ];
			__rnd.NextBytes( someBytes );

			// The last argument, publiclyVisible true, lets GetBuffer return the underlying array
			// for this stream.
			using (var msPubliclyVisible = new MemoryStream( someBytes, 0, someBytes.Length, false, true ))
			{
				var byteOutput = Identity.Hash( SomeExtraDataToHash, someBytes );
				var pubStreamOutput = Identity.Hash( SomeExtraDataToHash, msPubliclyVisible );

				// Guards against both paths agreeing only because each produced Identity.Empty.
				Assert.NotEqual( Identity.Empty, byteOutput );
				Assert.Equal( byteOutput, pubStreamOutput );
			}
		}

		[Fact]
		public void Hash_MemoryStreamNotPubliclyVisibleSameAsFileStreamHash_OneSegment()
		{
			Hash_MemoryStreamNotPubliclyVisibleSameAsFileStreamHashImpl( OneSegmentArraySize );
		}

		[Fact]
		public void Hash_MemoryStreamNotPubliclyVisibleSameAsFileStreamHash_MultiSegment()
		{
			Hash_MemoryStreamNotPubliclyVisibleSameAsFileStreamHashImpl( MultiSegmentArraySize );
		}

		public void Hash_MemoryStreamNotPubliclyVisibleSameAsFileStreamHashImpl( int arraySize )
		{
			var someBytes = new byte[ arraySize ];
			__rnd.NextBytes( someBytes );
			// GetTempFileName creates an empty file, which WriteAllBytes then fills with the same
			// bytes used for the in-memory hash.
			var fileName = Path.GetTempFileName();
			File.WriteAllBytes( fileName, someBytes );

			try
			{
				// Cannot call GetBuffer on MemoryStream created with false publiclyVisible
				using (var msNotPublicVisible = new MemoryStream( someBytes, 0, someBytes.Length, false, false ))
				{
					using (var fileStream = File.OpenRead( fileName ))
					{
						var memoryStreamOutput = Identity.Hash( SomeExtraDataToHash, msNotPublicVisible );
						var fileStreamOutput = Identity.Hash( SomeExtraDataToHash, fileStream );

						Assert.NotEqual( Identity.Empty, memoryStreamOutput );
						Assert.Equal( memoryStreamOutput, fileStreamOutput );
					}
				}
			}
			finally
			{
				// The finally block deletes the temp file even when an assertion throws.
				if (File.Exists( fileName ))
				{
					File.Delete( fileName );
				}
			}
		}

		[Fact]
		public void Hash_FileStreamSameAsByteHash_OneSegment()
		{
			Hash_FileStreamSameAsByteHashImpl( OneSegmentArraySize );
		}

		[Fact]
		public void Hash_FileStreamSameAsByteHash_MultiSegment()
		{
			Hash_FileStreamSameAsByteHashImpl( MultiSegmentArraySize );
		}

		public void Hash_FileStreamSameAsByteHashImpl( int arraySize )
		{
			var someBytes = new byte[ arraySize ];
			__rnd.NextBytes( someBytes );
			var fileName = Path.GetTempFileName();
			File.WriteAllBytes( fileName, someBytes );

			try
			{
				using (var fileStream = File.OpenRead( fileName ))
				{
					var byteOutput = Identity.Hash( SomeExtraDataToHash, someBytes );
					var fileStreamOutput = Identity.Hash( SomeExtraDataToHash, fileStream );

					Assert.NotEqual( Identity.Empty, byteOutput );
					Assert.Equal( byteOutput, fileStreamOutput );
				}
			}
			finally
			{
				if (File.Exists( fileName ))
				{
					File.Delete( fileName );
				}
			}
		}

		public void Hash_SmallObjectHashBackwardCompatible()
		{
		}

		#endregion

	}
}
