/*
 * Disposable scope carrying a Causality object, with complete, attach, detach and cancel
 * operations.
 */
using System;

namespace Priberex.Merced.Core.Store
{
    public interface IScope : IDisposable
    {
        object Causality { get; }

        void SetComplete();

        void Attach();
        void Detach();

        void Cancel();
    }
}
