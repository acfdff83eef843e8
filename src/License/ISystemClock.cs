using System;

namespace Cydetra.WsFederation.License;

/// <summary>
/// A service which returns the system clock wrapped in a DateTimeOffset
/// </summary>
internal interface ISystemClock
{
    DateTimeOffset UtcNow { get; }
}
