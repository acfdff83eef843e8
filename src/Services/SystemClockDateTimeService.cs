using System;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Date time service over the system clock
/// </summary>
public class SystemClockDateTimeService : IDateTimeService
{
    /// <summary>
    /// Returns the current UTC time.
    /// </summary>
    public DateTime GetCurrentUtcDateTime()
    {
        return DateTime.UtcNow;
    }
}
