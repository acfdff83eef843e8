using System;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Validation;

/// <summary>
/// Interface for the startup validation
/// </summary>
public interface IWsFederationStartupValidator
{
    /// <summary>
    /// Runs the startup validation logic
    /// </summary>
    /// <returns></returns>
    Task Validate(IServiceProvider services);
}
