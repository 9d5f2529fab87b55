using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Priberex.IO;
using Priberex.Pooling;
using Priberex.Security;

namespace Priberex.Merced.Core
{
	/// <summary>
	/// An identitiy is a more performant representation of an identifier.
	/// It is a compact identifier that is capable of representing an
	/// existing identifier (e.g. object id), or a unique & deterministic
	/// hash of some input. In the latter case, the output hash will be
	/// more uniformly distributed, and hence faster when used as keys in 
	/// data structures.
	/// </summary>
	public partial struct Identity : IEquatable<Identity>, IComparable<Identity>
	{
		/// <summary>
		/// This is null for default(Identity) and Empty, and otherwise never empty, because
		/// FromBytes and HashObjects never pass a zero-length array.
		/// </summary>
		private readonly byte[] _bytes;

		/// <summary>
		/// Gets an identity object representing a string
		/// </summary>
		/// <param name="s">A strign</param>
		/// <returns>An identity object that represents the same input string</returns>
		/// <remarks>FromString(id.ToString()) == id</remarks>
		public static Identity FromString(string s)
		{
			// Unlike Hash(string), a null string throws here. "" encodes to no bytes and gives
			// Empty.
			if (s == null)
			{
				throw new ArgumentNullException("s");
			}
			return FromBytes(__utf8Encoding.GetBytes(s));
		}

		/// <summary>
		/// Gets an identity object representing a series of bytes
		/// </summary>
		/// <param name="bytes">A series of bytes</param>
		/// <returns>An identity object that represents the same input bytes value</returns>
		public static Identity FromBytes(byte[] bytes)
		{
			//
			// NOTE: We don't store empty bytes in the id object.
			//       We normalize to null, so all empty bytes input
			//       will always produce an identity object satisfying
			//       the Identity.IsEmpty property
			//
			if (bytes == null || bytes.Length == 0)
			{
				// Null and zero-length input both give Empty, whose _bytes is null.
				return Empty;
			}
			return new Identity(bytes);
		}

		/// <summary>
		/// Gets an identity object whose value represents some hash of some string
		/// </summary>
		/// <param name="s">The strign to hash</param>
		/// <returns>An identity object that represents the hash of the input string</returns>
		public static Identity Hash(string s)
		{
			// Only this overload maps "" to Empty. Through the params overload, "" adds a
			// zero-length segment. Any non-empty s gives the same result as Hash(new object[] { s
			// }).
			if (string.IsNullOrEmpty(s))
			{
				return Empty;
			}
			return FromBytes(HashObjects(IntermediateHashString(s)));
		}

		/// <summary>
		/// Gets an identity object by hashing a series of objects
		/// </summary>
		/// <param name="objects">One or more objects to hash</param>
		/// <returns>An identity object representing a deterministic hash of the input objects</returns>
		/// <remarks>
		/// Identity hashing rules:
		/// 1) The input objects are applied to the hash in the order of their input, null objects are skipped
		/// 2) The input objects are converted to their hashable bytes segments
		/// 3) Byte inputs larger than the hash block size are split into blocks, and each block is
		///    hashed individually into its own segment
		/// 4) Strings and character arrays longer than the maximum sample size are hashed from a sample
		///    made of their leading and trailing characters
		/// 5) With MemoryStream objects whose GetBuffer method is not blocked (raises an
		///    UnauthorizedAccessException), the entire underlying buffer is hashed, and the current stream
		///    offset is moved to the end of the stream.
		/// 6) With other stream objects, block size buffers are read from the current stream offset until
		///    the end of the stream, hashing the blocks individually when more than one block is read
		/// 7) Object types not represented by a hashing rule above call ToString() on the input objects, and
		///    apply the string hashing rules from that point
		/// </remarks>
		public static Identity Hash(params object[] objects)
		{
			List<ArraySegment<byte>> bufferedObjectBytesSegments = new List<ArraySegment<byte>>();
			for (int i = 0; i < objects.Length; i++)
			{
				if (objects[i] == null)
				{
					continue;
				}
				if (objects[i] is Identity)
				{
					// An identity is hashed through its bytes. Empty contributes a zero-length
					// segment, so it is not treated like null.
					bufferedObjectBytesSegments.AddRange(IntermediateHashBytes(((Identity)objects[i]).ToBytes()));
					continue;
				}
				if (objects[i] is byte[])
				{
					bufferedObjectBytesSegments.AddRange(IntermediateHashBytes((byte[])objects[i]));
					continue;
				}
				if (objects[i] is ArraySegment<byte>)
				{
					// A single segment is added as is. It is neither copied nor split into blocks,
					// whatever its size.
					bufferedObjectBytesSegments.Add((ArraySegment<byte>)objects[i]);
					continue;
				}
				if (objects[i] is IEnumerable<ArraySegment<byte>>)
				{
					IEnumerable<ArraySegment<byte>> segments = (IEnumerable<ArraySegment<byte>>)objects[i];
					// The enumerable is enumerated once here, and its segments go in unsplit like
					// a single segment.
					bufferedObjectBytesSegments.AddRange(segments);
					continue;
				}
				if (objects[i] is MemoryStream)
				{
					MemoryStream ms = (MemoryStream)objects[i];
					try
					{
						//
						// NOTE: GetBuffer exposes the whole underlying buffer, which is hashed
						//       in its entirety. Memory streams whose buffer is not exposable
						//       are read like any other stream.
						//
						bufferedObjectBytesSegments.AddRange(IntermediateHashBytes(ms.GetBuffer()));
						// Leaves the stream positioned at its end, as a stream read by
						// IntermediateHashStream would be.
						ms.Seek(0, SeekOrigin.End);
					}
					catch (UnauthorizedAccessException)
					{
						// GetBuffer refused, so the stream is read from its current position, not
						// from its start.
						bufferedObjectBytesSegments.AddRange(IntermediateHashStream(ms));
					}
					continue;
				}
				if (objects[i] is Stream)
				{
					bufferedObjectBytesSegments.AddRange(IntermediateHashStream((Stream)objects[i]));
					continue;
				}
				if (objects[i] is char[])
				{
					bufferedObjectBytesSegments.AddRange(IntermediateHashCharacters((char[])objects[i]));
					continue;
				}
				if (objects[i] is string)
				{
					bufferedObjectBytesSegments.AddRange(IntermediateHashString((string)objects[i]));
					continue;
				}
				//
				// NOTE: Fallback handler, call ToString on the object, and perform hashing
				//       on the string's bytes
				//
				bufferedObjectBytesSegments.AddRange(IntermediateHashString(objects[i].ToString()));
			}
			// If every input is null, or objects is empty, the result is Empty.
			return FromBytes(HashObjects(bufferedObjectBytesSegments));
		}

		/// <summary>
		/// Returns a value of true when this identity object represents an empty identifier
		/// </summary>
		public bool IsEmpty
		{
			// This works on default(Identity), because ToBytes maps a null array to an empty one.
			get { return ToBytes().Length == 0; }
		}

		/// <summary>
		/// Returns true if this identity object represents the same identifier as the input identity
		/// </summary>
		/// <param name="id">Another Identity object</param>
		/// <returns>True if this object represents the same identifier as the input object</returns>
		public bool Equals(Identity id)
		{
			// Equality is defined as Compare returning 0 on the two byte arrays.
			return CompareTo(id) == 0;
		}

		/// <summary>
		/// Returns a value that can be used to sort this identity object against another
		/// </summary>
		/// <param name="id">Another Identity object</param>
		/// <returns>A value to influence sort order</returns>
		public int CompareTo(Identity id)
		{
			return Compare(this.ToBytes(), id.ToBytes());
		}

		/// <summary>
		/// Returns true if this identity object represents the same identifier as the input object
		/// </summary>
		/// <param name="o">Another object</param>
		/// <returns>True if this object represents the same idnetifier as the input object</returns>
		public override bool Equals(object o)
		{
			return o is Identity && Equals((Identity)o);
		}

		/// <summary>
		/// Returns a hash code that represents this identity object
		/// </summary>
		/// <returns>A hash code</returns>
		/// <remarks>
		/// This method XORs the input bytes, each shifted left by its
		/// offset within a 32-bit integer
		/// </remarks>
		public override int GetHashCode()
		{
			// Example: bytes {1, 2, 3, 4, 5} give 0x04030204. The fifth byte wraps back to shift 0
			// and XORs with the first (1 ^ 5 = 4).
			return GetHashCode(ToBytes());
		}
		
		/// <summary>
		/// Gets a string representation of this identity. If this identity is the result of an Identity.FromString
		/// call, the result of calling this method will produce the same value passed to the Identity.FromString
		/// method.
		/// </summary>
		/// <returns>A string representing this identity object</returns>
		public override string ToString()
		{
			if (this.ToBytes().Length == 0)
			{
				return string.Empty;
			}
			// For a hashed identity, this is its 12-character base-64 text.
			return Identity.__utf8Encoding.GetString(this.ToBytes());
		}

		/// <summary>
		/// Gets the bytes value of this identity
		/// </summary>
		/// <returns>A byte array representing this identity object</returns>
		/// <remarks>
		/// If this identity object was created from a UTF8 encoded string,
		/// the value returned from this method will have the same set of bytes
		/// as a call to Encoding.UTF8.GetBytes(Identity.ToString()).
		/// 
		/// Use this method most frequently when this identity object was
		/// created from an input of bytes, rather than from an input of a 
		/// string.
		/// </remarks>
		public byte[] ToBytes()
		{
			//
			// NOTE: Normalize from the null value we gets an assigned
			//       when constructed through the default constructor
			//
			if (_bytes == null)
			{
				return Identity.__emptyBytes;
			}
			return _bytes;
		}

		/// <summary>
		/// Gets a string representing a base-16 encoded hex string of the 
		/// byte values of this Identity object as returned from a call to
		/// its ToBytes method.
		/// </summary>
		/// <returns>A string representing the bytes of this object</returns>
		public string ToBytesHex()
		{
			byte[] bytes = this.ToBytes();
			StringBuilder s = new StringBuilder();
			for (int i = 0; i < bytes.Length; i++)
			{
				// The high nibble comes first, so byte 0xAB becomes "ab". Empty gives "".
				s.Append((char)ToHex(bytes[i] >> 4));
				s.Append((char)ToHex(bytes[i] & 0x0f));
			}
			return s.ToString();
		}

		public static bool operator ==(Identity id0, Identity id1)
		{
			return id0.Equals(id1);
		}

		public static bool operator !=(Identity id0, Identity id1)
		{
			return !id0.Equals(id1);
		}

		/// <summary>
		/// This constructor is private, because the Identity type is immutable. As
		/// such, we expose this object with invariants around what the bytes
		/// represent. We use byte[] internally, to expose both the string and
		/// bytes representations.
		/// </summary>
		/// <param name="bytes">The original input bytes array to expose through the ToBytes method</param>
		private Identity(byte[] bytes)
		{
			// The array is stored without a copy, and ToBytes returns it. Changing the caller's
			// array, or the returned one, changes this identity's value and its hash code.
			_bytes = bytes;
		}

		/// <summary>
		/// An Identity object that represents an empty identifer (empty byte array or string)
		/// </summary>
		public static readonly Identity Empty = new Identity();

		/// <summary>
		/// An empty byte array returned in place of a null byte array
		/// </summary>
		private static readonly byte[] __emptyBytes = new byte[] { };

		/// <summary>
		/// An enumerable of Identiy objects that are empty (i.e. == Empty)
		/// </summary>
		public static readonly IEnumerable<Identity> EmptyList = new Identity[] { };

		/// <summary>
		/// This is the block size (in bytes) we use when hashing identities
		/// </summary>
		internal const int HashBlockSize = 1024 * 100;

		/// <summary>
		/// The number of hash buffers to have a pool of preallocated buffers
		/// </summary>
		private const int NumHashBuffersInPool = 4;

		/// <summary>
		/// The maximum number of characters contained in a string before we consider
		/// it to be a hashable sample (to avoid large runtime hashing by string input).
		/// </summary>
		private const int MaximumSampleCharactersCount = 2 * HeadSampleCharactersCount;

		/// <summary>
		/// The number of leading characters of an overly large string to consider about
		/// a sample
		/// </summary>
		private const int HeadSampleCharactersCount = 1024 * 32;

		/// <summary>
		/// Seek this many characters from the tail of an overly large string to consider its
		/// end state in the calcualted hash
		/// </summary>
		private const int TailSampleCharactersCount = 1024 * 32;

		/// <summary>
		/// We use a 64-bit hash algorithm for ids.
		/// </summary>
		private const int RawHashLengthBytes = 8;

		/// <summary>
		/// No byte order mark, and invalid sequences are replaced rather than thrown. Because of
		/// that, FromString followed by ToString only round-trips well-formed UTF-16, and ToString
		/// on arbitrary bytes can be lossy.
		/// </summary>
		private static readonly Encoding __utf8Encoding = new UTF8Encoding(false, false);
		/// <summary>
		/// Each pooled item holds a pair of HashBlockSize buffers (left and right). The return
		/// action leaves their contents as they are, so only the counted range of each read is
		/// used.
		/// </summary>
		private static readonly FixedPool<byte[][]> __streamBufferPool = new FixedPool<byte[][]>(() => new byte[][] { new byte[Identity.HashBlockSize], new byte[Identity.HashBlockSize] }, (a) => {}, Identity.NumHashBuffersInPool);

		/// <summary>
		/// Hash the intermediate bufferedObjectBytesSegments representing the input objects into an
		/// identity. Each segment is hashed with MD5, and the segment hashes are XOR'ed together.
		/// The combined hash is then folded by XOR into 64 bits, which are base-64 encoded, and the
		/// encoded characters are returned as bytes.
		/// </summary>
		/// <param name="objectsBytesSegments">The computed history bytes to hash into an identity.</param>
		/// <returns>The base-64 encoded 64-bit hash of the bytes, or null when there were no segments</returns>
		private static byte[] HashObjects(IEnumerable<ArraySegment<byte>> objectsBytesSegments)
		{
			byte[] interALU = null;
			using (MD5Algorithm alu = new MD5Algorithm())
			{
				unsafe
				{
					//
					// NOTE: We compute one hash per input segment (or range of bytes), and
					//       XOR it into the hash of the prior segments.
					//
					foreach (ArraySegment<byte> s in objectsBytesSegments)
					{
						// The first segment's digest becomes the accumulator, and later digests
						// are XORed into it. If no segment arrives, interALU stays null and the
						// method returns null, which FromBytes turns into Empty.
						if (interALU == null)
						{
							interALU = alu.ComputeHash(s.Array, s.Offset, s.Count);
							continue;
						}
						byte[] inputInterALU = alu.ComputeHash(s.Array, s.Offset, s.Count);
						fixed (byte* fALU = interALU)
						{
							fixed (byte* fInputALU = inputInterALU)
							{
								for (int i = 0; i < interALU.Length; i++)
								{
									fALU[i] ^= fInputALU[i];
								}
							}
						}
					}
				}
			}
			//
			// NOTE: We'll return a 64-bit hash of the bytes
			//
			byte[] hash = null;
			unsafe
			{
				//
				// NOTE: Fold the hash bytes into the first RawHashLengthBytes bytes by XOR
				//
				if (interALU != null)
				{
					for (int i = 0; i < Identity.RawHashLengthBytes; i++)
					{
						int times = 1;
						int posn;
						// For a 16-byte digest, only posn = 8 + i is in range, so byte i becomes
						// byte i XOR byte i + 8. This folding changes interALU in place; only its
						// first RawHashLengthBytes bytes are read afterwards.
						while ((posn = ((times * Identity.RawHashLengthBytes) + i)) < interALU.Length)
						{
							interALU[i] ^= interALU[posn];
							times++;
						}
					}
					//
					// NOTE: Now, encode the folded bytes as base-64, and take each of the
					//       encoded (ASCII) characters as one output byte.
					//
					char[] hashString = new char[Identity.RawHashLengthBytes * 2];
					// Eight folded bytes encode to 12 base-64 characters (three 4-character
					// groups, the last ending in one '=' pad). The 16-character buffer leaves room
					// for them, so every hashed identity is exactly 12 bytes long.
					hash = new byte[Convert.ToBase64CharArray(interALU, 0, Identity.RawHashLengthBytes, hashString, 0)];
					fixed (char* sHash = hashString)
					{
						fixed (byte* bHash = hash)
						{
							for (int i = 0; i < hash.Length; i++)
							{
								// Base-64 output is plain ASCII, so keeping the low 8 bits loses
								// nothing. ToString on a hashed identity gives back the 12 encoded
								// characters.
								bHash[i] = (byte)(sHash[i] & 0xff);
							}
						}
					}
				}
			}
			return hash;
		}

		/// <summary>
		/// Builds a single Identity to intermediate hashable bytes for a string sample (
		/// a sample is the [first N-bytes] + [last M-bytes] forming a single hashable value.
		/// </summary>
		/// <param name="s">The string to intermediate hash</param>
		/// <returns>The intermediate hashable bytes segments</returns>
		private static IEnumerable<ArraySegment<byte>> IntermediateHashStringSample(string s)
		{
			// Characters between the head and the tail are never read. For a 100,000-character
			// string, only characters 0 to 32,767 and 67,232 to 99,999 affect the hash. A
			// surrogate pair split at either cut is encoded as a replacement character, because
			// the encoder does not throw.
			return IntermediateHashCharacters(s.ToCharArray(0, Identity.HeadSampleCharactersCount)).Concat(IntermediateHashCharacters(s.ToCharArray(s.Length - Identity.TailSampleCharactersCount, Identity.TailSampleCharactersCount)));
		}

		/// <summary>
		/// Builds a stream of Identity to intermediate hashable bytes for a string sample (which could be
		/// the entire string, or a sample segement of the string).
		/// </summary>
		/// <param name="s">The string to intermediate hash</param>
		/// <returns>The intermediate hashable bytes segments</returns>
		private static IEnumerable<ArraySegment<byte>> IntermediateHashString(string s)
		{
			// The limit counts UTF-16 characters, not bytes. A string of exactly 65,536 characters
			// is hashed in full, and its UTF-8 form (up to 3 bytes per character) can still exceed
			// HashBlockSize and be split into blocks.
			if (s.Length > Identity.MaximumSampleCharactersCount)
			{
				return IntermediateHashStringSample(s);
			}
			return IntermediateHashBytes(__utf8Encoding.GetBytes(s));
		}

		/// <summary>
		/// Builds a stream of Identity to intermediate hashable bytes for a character array sample (which
		/// could be the entire character array, or a sample segment of the character array).
		/// </summary>
		/// <param name="characters">The character array to hash</param>
		/// <returns>The intermediate hashable bytes segments</returns>
		private static IEnumerable<ArraySegment<byte>> IntermediateHashCharactersSample(char[] characters)
		{
			// This gives the same segments as the string path for the same content, so a string
			// and its ToCharArray() hash alike. Keep both sample paths in step.
			return IntermediateHashBytes(__utf8Encoding.GetBytes(characters, 0, Identity.HeadSampleCharactersCount)).Concat(
				IntermediateHashBytes(__utf8Encoding.GetBytes(characters, characters.Length - Identity.TailSampleCharactersCount, Identity.TailSampleCharactersCount)));
		}

		/// <summary>
		/// Produces intermediate hashable bytes from a character array
		/// </summary>
		/// <param name="characters">The character array input</param>
		/// <returns>The intermediate hashable bytes</returns>
		private static IEnumerable<ArraySegment<byte>> IntermediateHashCharacters(char[] characters)
		{
			if (characters.Length > MaximumSampleCharactersCount)
			{
				return IntermediateHashCharactersSample(characters);
			}
			return IntermediateHashBytes(__utf8Encoding.GetBytes(characters));
		}

		/// <summary>
		/// Produces the intermediate ArraySegment bytes from an input set of bytes. We use a
		/// preconfigured block size to segment the bytes into more manageable units. Input that
		/// fits within a single block is passed on as is. Larger input is split into blocks (the
		/// last block holding the remainder), and each block is hashed into its own segment.
		/// </summary>
		/// <param name="theBytes">Input bytes to hash</param>
		/// <returns>The intermediate ArraySegment bytes</returns>
		private static IEnumerable<ArraySegment<byte>> IntermediateHashBytes(byte[] theBytes)
		{
			List<ArraySegment<byte>> allSegments = new List<ArraySegment<byte>>();
			// Example: 250,000 bytes gives 2 full blocks of 102,400 bytes plus a 45,200-byte
			// remainder, and each becomes a 12-byte hash. Exactly 102,400 bytes counts as one
			// block and is hashed. Anything smaller, including zero bytes, is passed through raw
			// as one segment.
			int toHashSize = theBytes.Length / Identity.HashBlockSize;
			int offset = 0;
			List<ArraySegment<byte>> hashedSegments = new List<ArraySegment<byte>>();
			//
			// NOTE: If we couldn't hash any segments because there weren't
			//       enough bytes to hash, just pass the input bytes as the
			//       output input bytes
			//
			if (toHashSize == 0)
			{
				// An empty array still yields one zero-length segment, which adds the digest of
				// empty input. It is not skipped like a null object.
				hashedSegments.Add(new ArraySegment<byte>(theBytes));
			}
			else
			{
				for (int i = 0; i < toHashSize; i++)
				{
					allSegments.Add(new ArraySegment<byte>(theBytes, offset, Identity.HashBlockSize));
					offset += Identity.HashBlockSize;
				}
				if (offset < theBytes.Length)
				{
					allSegments.Add(new ArraySegment<byte>(theBytes, offset, (theBytes.Length) - offset));
				}
				//
				// NOTE: When we hash the segments, we produce a 64-bit (base-64 encoded)
				//       character output string of hash per segment
				//
				foreach (ArraySegment<byte> segment in allSegments)
				{
					hashedSegments.Add(new ArraySegment<byte>(Identity.HashObjects(new ArraySegment<byte>[] { segment })));
				}
			}
			return hashedSegments;
		}

		/// <summary>
		/// Hashes each block of a stream until the end of the stream is reached. If the stream
		/// is at its end on input, this method will return without producing any hashable output.
		/// If the stream produces one block of hashable output, the block will be a contiguous
		/// stream of bytes which fit within the constraints of the HashBlockSize. In such cases,
		/// we don't need to hash the output block. If the stream produces more than one block
		/// of hashable output, each block is hashed, and we return these hashed segments instead
		/// of the exact bytes from the stream.
		/// </summary>
		/// <param name="theStream">The input stream to intermediate hash</param>
		/// <returns>An stream of intermediate produced hash values</returns>
		private static IEnumerable<ArraySegment<byte>> IntermediateHashStream(Stream theStream)
		{
			List<ArraySegment<byte>> allSegments = new List<ArraySegment<byte>>();
			int rightBytesCount = 0;
			int leftBytesCount = 0;
			int rightBytesCountDone = 0;
			//
			// NOTE: We read the stream in two block size buffers (left and right)
			//       at a time, where possible
			//
			using (Priberex.Pooling.IPooled<byte[][]> bufferSegment = Identity.__streamBufferPool.Dispense())
			{
				byte[] buffer = bufferSegment.Value[0];
				byte[] rightBuffer = bufferSegment.Value[1];
				while (true)
				{
					leftBytesCount = theStream.ReadAllCount(buffer, 0, buffer.Length);
					// A stream already at its end contributes no segment at all, unlike an empty
					// byte array.
					if (leftBytesCount == 0)
					{
						break;
					}
					// This counts reads of the stream. It passes 1 only after more than one block
					// has been seen, which decides whether the final left block is hashed or kept
					// raw.
					rightBytesCountDone++;
					rightBytesCount = theStream.ReadAllCount(rightBuffer, 0, rightBuffer.Length);
					//
					// NOTE: If we couldn't read the right buffer segment, then
					//       we exhausted the stream and the left buffer was the
					//       last remaining segment
					//
					if (rightBytesCount == 0)
					{
						//
						// NOTE: When earlier blocks were read, the left segment is hashed
						//       like them.
						//
						if (rightBytesCountDone > 1)
						{
							allSegments.Add(new ArraySegment<byte>(Identity.HashObjects(new ArraySegment<byte>[] { new ArraySegment<byte>(buffer, 0, leftBytesCount) })));
						}
						else
						{
							//
							// NOTE: If this is not in a range greater than a single block
							//       size, we consider the content as enough bytes to get us
							//       into a segment hashable, as is, rather than hashing it,
							//       and decreasing the byte content for hashing.
							//
							allSegments.Add(new ArraySegment<byte>(buffer.Take(leftBytesCount).ToArray()));
						}
						break;
					}
					//
					// NOTE: Otherwise, we read enough bytes to need to hash the left buffer, and
					//       separately the right buffer, to keep the amount of bytes down.
					//
					rightBytesCountDone++;
					// Both blocks are hashed on their own, so the block boundaries line up with
					// the HashBlockSize split used for byte arrays.
					allSegments.Add(new ArraySegment<byte>(Identity.HashObjects(new ArraySegment<byte>[] { new ArraySegment<byte>(buffer, 0, leftBytesCount) })));
					allSegments.Add(new ArraySegment<byte>(Identity.HashObjects(new ArraySegment<byte>[] { new ArraySegment<byte>(rightBuffer, 0, rightBytesCount) })));
				}
			}

			return allSegments;
		}

		private static unsafe int GetHashCode(byte[] bytes)
		{
			int h = 0;
			unsafe
			{
				fixed (byte* fBytes = bytes)
				{
					for (int i = 0; i < bytes.Length; i++)
					{
						//
						// NOTE: We shift each byte by its offset within a 32-bit integer,
						//       rather than XOR all the bytes into the same low 8 bits.
						//
						h ^= fBytes[i] << ((i % sizeof(int)) * 8);
					}
				}
			}
			return h;
		}

		private static int ToHex(int b)
		{
			// 'W' is 87, so 10 maps to 'a' (97) and 15 maps to 'f' (102). The digits are lowercase
			// hex.
			return b < 10 ? b + '0' : b + 'W';
		}
	}
}
