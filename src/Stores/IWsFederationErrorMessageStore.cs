using Cydetra.WsFederation.Models;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Stores;

/// <summary>
/// Models a store for error messages.
/// </summary>
public interface IWsFederationErrorMessageStore
{
    /// <summary>
    /// Stores a message
    /// </summary>
    /// <param name="errorMessage">The error message.</param>
    /// <returns></returns>
    Task<string> Store(WsFederationErrorMessage errorMessage);
}
