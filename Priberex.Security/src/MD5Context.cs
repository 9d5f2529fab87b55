/*
 * Computes MD5 digests of a byte range. ComputeHash pads the input into 64-byte blocks, loads each
 * block into the unmanaged context's block words and runs Transform, which folds that block into
 * the four state words. The context is allocated once through MD5ContextMemory and is reset at the
 * start of every call, so each digest starts from the standard initial state. The static
 * constructor fills the round tables Shifts and Sines once, before any hash runs.
 */
namespace Priberex.Security {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The MD5 state (RFC 1321) that MD5Algorithm keeps in unmanaged memory.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct MD5_CTX {
		public fixed uint state[4];
		public fixed uint block[16];
	}

	/// <summary>
	/// The native allocation of the context: new and delete.
	/// </summary>
	internal static unsafe class MD5ContextMemory {
		public static MD5_CTX* @new() {
			return (MD5_CTX*)Marshal.AllocHGlobal(sizeof(MD5_CTX));
		}

		public static void delete(MD5_CTX* ctx) {
			if (ctx != null) {
				Marshal.FreeHGlobal((IntPtr)ctx);
			}
		}
	}

	public partial class MD5Algorithm {
		static readonly int[] Shifts = { 7, 12, 17, 22, 5, 9, 14, 20, 4, 11, 16, 23, 6, 10, 15, 21 };
		static readonly uint[] Sines = new uint[64];

		static MD5Algorithm() {
			for (int i = 0; i < 64; i++) {
				// Each entry is the integer part of |sin(i+1)| times 2^32, so entry 0 comes from
				// sin(1).
				Sines[i] = (uint)(long)(Math.Abs(Math.Sin(i + 1)) * 4294967296.0);
			}
		}

		/// <summary>
		/// Returns the 16-byte MD5 digest of count bytes of buffer from offset on.
		/// </summary>
		public unsafe byte[] ComputeHash(byte[] buffer, int offset, int count) {
			if (buffer == null) {
				throw new ArgumentNullException("buffer");
			}
			if (offset < 0 || count < 0 || offset + count > buffer.Length) {
				throw new ArgumentOutOfRangeException("count");
			}
			if (_md5_ctx == null) {
				_md5_ctx = MD5ContextMemory.@new();
			}
			MD5_CTX* ctx = _md5_ctx;
			ctx->state[0] = 0x67452301; ctx->state[1] = 0xefcdab89; ctx->state[2] = 0x98badcfe; ctx->state[3] = 0x10325476;

			// This leaves room for the input, the 0x80 marker byte and the 8-byte length, rounded
			// up to whole 64-byte blocks. A count of 55 gives 64 bytes, while a count of 56 gives
			// 128, because 56 + 1 + 8 no longer fits in one block.
			int total = ((count + 8) / 64 + 1) * 64;
			byte[] chunk = new byte[64];
			for (int start = 0; start < total; start += 64) {
				for (int i = 0; i < 64; i++) {
					int p = start + i;
					// Bytes past the input are produced on the fly: the first byte after the data
					// is 0x80 and the rest are zero, so the buffer is never copied whole.
					chunk[i] = p < count ? buffer[offset + p] : p == count ? (byte)0x80 : (byte)0;
				}
				// The last block ends with the message length in bits as a little-endian 64-bit
				// value, written over the zero padding there.
				if (start + 64 == total) {
					ulong bits = (ulong)count * 8;
					for (int i = 0; i < 8; i++) {
						chunk[56 + i] = (byte)(bits >> (8 * i));
					}
				}
				for (int i = 0; i < 16; i++) {
					ctx->block[i] = BitConverter.ToUInt32(chunk, i * 4);
				}
				Transform(ctx);
			}

			byte[] digest = new byte[16];
			// The digest is the four state words written out low byte first.
			for (int i = 0; i < 4; i++) {
				uint s = ctx->state[i];
				for (int b = 0; b < 4; b++) {
					digest[i * 4 + b] = (byte)(s >> (8 * b));
				}
			}
			return digest;
		}

		static unsafe void Transform(MD5_CTX* ctx) {
			uint a = ctx->state[0], b = ctx->state[1], c = ctx->state[2], d = ctx->state[3];
			for (int i = 0; i < 64; i++) {
				uint f;
				int g;
				if (i < 16) { f = (b & c) | (~b & d); g = i; }
				else if (i < 32) { f = (d & b) | (~d & c); g = (5 * i + 1) % 16; }
				else if (i < 48) { f = b ^ c ^ d; g = (3 * i + 5) % 16; }
				else { f = c ^ (b | ~d); g = (7 * i) % 16; }
				uint t = d;
				d = c;
				c = b;
				uint sum = a + f + Sines[i] + ctx->block[g];
				// The rotation amount cycles through four values in each round of 16 steps. For
				// example, i=17 uses Shifts[1*4+1], which is 9.
				int r = Shifts[(i / 16) * 4 + i % 4];
				b = b + ((sum << r) | (sum >> (32 - r)));
				a = t;
			}
			// Adding the block's result onto the previous state chains the blocks, so the final
			// state depends on every block in order.
			ctx->state[0] += a; ctx->state[1] += b; ctx->state[2] += c; ctx->state[3] += d;
		}
	}
}
