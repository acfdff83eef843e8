using System.Threading.Tasks;
using Cydetra.WsFederation.Models;

namespace Cydetra.WsFederation.Stores;

/// <summary>
/// Models the storage mechanism for WS-Federation clients
/// </summary>
public interface IWsFederationClientStore
{
    /// <summary>
    /// Finds a client by id
    /// </summary>
    /// <param name="clientId">The client id</param>
    /// <returns>The WS-Federation client model</returns>
    Task<WsFederationClient> FindClientById(string clientId);
}
