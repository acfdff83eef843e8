using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Cydetra.WsFederation.License;

/// <summary>
/// Reads the BuildTimeStamp that the build file writes into the assembly's metadata.
/// </summary>
internal class AssemblyBuildDateProvider : IBuildDateProvider
{
    public bool TryGetBuildDate(out DateTime buildDate)
    {
        var timeStamp = typeof(AssemblyBuildDateProvider).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(a => a.Key == "BuildTimeStamp")?.Value;
        return DateTime.TryParse(timeStamp, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out buildDate);
    }
}
