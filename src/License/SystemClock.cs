/*
 * Gives the licence check the current UTC time from the system clock.
 */
using System;

namespace Cydetra.WsFederation.License;

internal class SystemClock : ISystemClock
{
    public DateTimeOffset UtcNow => DateTimeOffset.UtcNow;
}
