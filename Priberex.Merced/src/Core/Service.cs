/*
 * Abstract base that only obliges derived services to implement Dispose.
 */
using System;
namespace Priberex.Merced.Core
{
    public abstract class Service : IDisposable
    {
        public abstract void Dispose();

        static Service()
        {
        }

        protected Service()
        {
        }
    }
}
