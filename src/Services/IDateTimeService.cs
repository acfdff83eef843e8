using System;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Interface to wrap date time operations.
/// </summary>
public interface IDateTimeService
{
    DateTime GetCurrentUtcDateTime();
}
