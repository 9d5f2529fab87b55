/*
 * A value type holding two readonly values, set together by its one constructor.
 */
namespace Priberex.Merced.Core.Store
{
    using System;

    public struct Tuple<T0, T1>
    {
        public readonly T0 Value0;
        public readonly T1 Value1;

        public Tuple(T0 value0, T1 value1)
        {
            Value0 = value0;
            Value1 = value1;
        }
    }
}
