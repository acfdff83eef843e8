/*
 * One test sends a GET with no wa to the endpoint and reads the XML back with the IdentityModel
 * metadata serializer. It checks the issuer, the token endpoint, the signing certificate and the
 * presence of a signature. The other test runs WsFederationStartupValidator on a container that
 * holds only a key service, whose credentials carry an algorithm the validator refuses.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml;
using Cydetra.WsFederation.Exceptions;
using Cydetra.WsFederation.Services;
using Cydetra.WsFederation.Validation;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Xunit;
using static Cydetra.WsFederation.Tests.EndpointRunner;

namespace Cydetra.WsFederation.Tests;

public class MetadataTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    [Fact]
    public async Task Get_WithoutAction_GivesSignedMetadataThatReadsBack()
    {
        // An empty query has no wa, so the endpoint answers with the metadata document.
        var (context, body) = await Run(factory.Services, "");

        Assert.Equal("application/xml", context.Response.ContentType);
        var metadata = new Microsoft.IdentityModel.Protocols.WsFederation.WsFederationMetadataSerializer()
            .ReadMetadata(XmlReader.Create(new StringReader(body)));
        Assert.Equal(Issuer, metadata.Issuer);
        // The token endpoint is the issuer followed by "/wsfed".
        Assert.Equal(Issuer + "/wsfed", metadata.TokenEndpoint);
        var certificate = factory.Services.GetRequiredService<X509Certificate2>();
        // The metadata carries exactly one X509 signing key, and it is the host's certificate.
        Assert.Equal(certificate.Thumbprint, metadata.SigningKeys.OfType<X509SecurityKey>().Single().Certificate.Thumbprint);
        Assert.NotNull(metadata.Signature);
    }

    [Fact]
    public async Task StartupValidator_RefusesCredentialsOfAnotherAlgorithm()
    {
        // The certificate has a private key, but the credentials name RsaSha512. That alone makes
        // the startup validator throw.
        var keyService = new TestKeyService(new X509SecurityKey(IdentityServerHost.HostKeyService.CreateCertificate()), SecurityAlgorithms.RsaSha512);
        var services = new ServiceCollection().AddSingleton<IWsFederationKeyService>(keyService).BuildServiceProvider();

        await Assert.ThrowsAsync<WsFederationSigningKeyException>(() => new WsFederationStartupValidator().Validate(services));
    }
}
