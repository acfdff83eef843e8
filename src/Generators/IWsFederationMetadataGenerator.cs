using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols.WsFederation;

namespace Cydetra.WsFederation.Generators;

/// <summary>
/// Generator for WS-Federation Metadata
/// </summary>
public interface IWsFederationMetadataGenerator
{
    /// <summary>
    /// Generates the metadata for the WS-Federation endpoint.
    /// </summary>
    /// <returns>
    /// A WS-Federation metadata object.
    /// </returns>
    Task<WsFederationConfiguration> GenerateMetadata(string baseUrl, string issuerUri);
}
