using System;

namespace Cydetra.WsFederation.License;

/// <summary>
/// A service to get the build date of the software.
/// </summary>
internal interface IBuildDateProvider
{
    bool TryGetBuildDate(out DateTime buildDate);
}
