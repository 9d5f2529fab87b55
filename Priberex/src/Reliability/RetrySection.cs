/*
 * Stores an initial and a maximum backoff in milliseconds and a throw-through flag, with T
 * constrained to exception types. The Try overloads pack one to three steps, in argument order,
 * into an array and return the result of the Try overload that takes that array.
 */
using System;

namespace Priberex.Reliability
{
    public partial class RetrySection<T> where T : Exception
    {
        private readonly int _initialBackoffMilliseconds;
        private readonly int _maximumBackoffMilliseconds;
        private readonly bool _throwThrough;

        public RetrySection(int initialBackoffMilliseconds, int maximumBackoffMilliseconds, bool throwThrough)
        {
            _initialBackoffMilliseconds = initialBackoffMilliseconds;
            _maximumBackoffMilliseconds = maximumBackoffMilliseconds;
            _throwThrough = throwThrough;
        }

        public bool Try(Action step)
        {
            return Try(new[] {step});
        }

        public bool Try(Action step0, Action step1)
        {
            return Try(new[] {step0, step1});
        }

        public bool Try(Action step0, Action step1, Action step2)
        {
            return Try(new[] {step0, step1, step2});
        }
    }
}
