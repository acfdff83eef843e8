/*
 * Builds the federation metadata: the issuer, the token endpoint, the signing credentials that sign
 * the metadata (the key service's key with the default algorithms), and a KeyInfo for each
 * validation certificate.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols.WsFederation;
using Microsoft.IdentityModel.Tokens;
using Microsoft.IdentityModel.Xml;
using Cydetra.WsFederation.Configuration;
using Cydetra.WsFederation.Extensions;
using Cydetra.WsFederation.Services;

namespace Cydetra.WsFederation.Generators;

/// <summary>
/// Default WS-Federation metadata generator
/// </summary>
public class WsFederationMetadataGenerator : IWsFederationMetadataGenerator
{
    private readonly IWsFederationKeyService keyService;
    private readonly WsFederationOptions options;

    /// <summary>
    /// Initializes a new instance of the <see cref="WsFederationMetadataGenerator"/> class.
    /// </summary>
    public WsFederationMetadataGenerator(IWsFederationKeyService keyService, WsFederationOptions options)
    {
        this.keyService = keyService;
        this.options = options;
    }

    /// <summary>
    /// Generates the metadata for the WS-Federation endpoint.
    /// </summary>
    public async Task<WsFederationConfiguration> GenerateMetadata(string baseUrl, string issuerUri)
    {
        var signingCredentials = await this.keyService.GetSigningCredentials();
        var configuration = new WsFederationConfiguration
        {
            Issuer = issuerUri,
            TokenEndpoint = baseUrl.RemoveTrailingSlash() + this.options.WsFederationEndpoint,
            SigningCredentials = new SigningCredentials(signingCredentials.Key, this.options.DefaultSignatureAlgorithm, this.options.DefaultDigestAlgorithm)
        };

        foreach (var key in (await this.keyService.GetValidationKeys()).OfType<X509SecurityKey>())
        {
            configuration.KeyInfos.Add(new KeyInfo(key.Certificate));
        }

        return configuration;
    }
}
