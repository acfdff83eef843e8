using Microsoft.IdentityModel.Protocols.WsFederation;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Defines methods classes must implement to provide ws-federation metadata serialization.
/// </summary>
public interface IWsFederationMetadataSerializer
{
    /// <summary>
    /// Serializes the specified configuration document to XML document.
    /// </summary>
    /// <param name="config">The configuration document.</param>
    /// <returns>The metadata file.</returns>
    Task<string> Serialize(WsFederationConfiguration config);
}
