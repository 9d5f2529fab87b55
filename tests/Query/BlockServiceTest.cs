/*
 * Checks the block service and an LruCache. The first test stores two blocks, lets one pass its
 * one millisecond lifetime, then expects the live block to read back intact while cleanup removes
 * only the expired one and Delete removes the other. The second test sets and resets tags in a
 * two-slot cache.
 */
using System;
using System.Threading;
using Priberex.Cache;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Block;
using Xunit;

namespace Priberex.Tests.Query
{
    public class BlockServiceTest
    {
        [Fact]
        public void ABlockIsReadBackUntilItExpiresAndTheCleanupDeletesIt()
        {
            // Fresh GUIDs keep these identities apart from blocks other runs may have left in the
            // same store.
            var kept = Identity.Hash("block-test", Guid.NewGuid().ToString());
            var expiring = Identity.Hash("block-test", Guid.NewGuid().ToString());
            using (var blocks = BlockService.Create())
            {
                blocks.SetBlock(kept, BlockMetadata.New(TimeSpan.FromDays(1)), new byte[] { 1, 2, 3 });
                blocks.SetBlock(expiring, BlockMetadata.New(TimeSpan.FromMilliseconds(1)), new byte[] { 4 });
                // 50 ms makes sure the 1 ms block is past its expiry.
                Thread.Sleep(50);

                IBlock block;
                BlockMetadata metadata;
                Assert.True(blocks.TryGetBlock(kept, out block, out metadata));
                // The bytes are a slice of a larger buffer, read through Offset and Length.
                Assert.Equal(new byte[] { 1, 2, 3 }, new ArraySegment<byte>(block.Bytes, (int)block.Offset, (int)block.Length));
                Assert.False(metadata.IsExpired);

                blocks.CleanupAndDeleteExpired();
                Assert.False(blocks.HasBlock(expiring));
                Assert.True(blocks.HasBlock(kept));
                blocks.Delete(kept);
                Assert.False(blocks.HasBlock(kept));
            }
        }

        [Fact]
        public void TheBlockCacheKeepsATagInOneSlotSoItsLastValueIsReadAndReset()
        {
            var cache = new LruCache<int>(2);
            cache.Set("a", 1);
            cache.Set("b", 2);
            // After a is reset, setting b again overwrites its slot instead of taking a second
            // one, so its last value 3 is read.
            cache.Reset("a");
            cache.Set("b", 3);
            int value;
            Assert.True(cache.TryGet("b", out value));
            Assert.Equal(3, value);
            cache.Reset("b");
            Assert.False(cache.TryGet("b", out value));
        }
    }
}
