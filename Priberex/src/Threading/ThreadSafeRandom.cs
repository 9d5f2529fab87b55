/*
 * Gives each thread its own Random, created lazily the first time that thread reads Rnd.
 */
using System;

namespace Priberex.Threading
{
    public static class ThreadSafeRandom
    {
        [ThreadStatic]
        private static Random __rnd;
        public static Random Rnd
        {
            get
            {
                if (__rnd == null)
                {
                    __rnd = new Random();
                }

                return __rnd;
            }
        }
    }
}
