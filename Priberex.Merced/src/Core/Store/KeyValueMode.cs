/*
 * Key value mode; Index is zero, which makes it the default value.
 */
using System;

namespace Priberex.Merced.Core.Store
{
    public enum KeyValueMode
    {
        Index = 0,
        ValueOnly = 1,
        ValueEphemeral = 2
    }
}
