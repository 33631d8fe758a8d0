/*
 * Pairs a settable ownership flag with a read-only DateTime for that ownership.
 */
using System;

namespace BarBack.Common.Interface
{
    public interface IUserCanOwn
    {
        bool IsOwnedByUser { get; set; }

        DateTime IsOwnedByUserTimestamp { get; }
    }
}
