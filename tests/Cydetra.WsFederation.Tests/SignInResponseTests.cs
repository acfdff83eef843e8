/*
 * These tests cover the signed sign-in response and the parts it is built from. Sign-in runs
 * through the endpoint with Alice for each SAML version, chosen by overriding the first relying
 * party's TokenType setting. The test pulls the hidden form fields from the page, extracts the
 * token from wresult and validates it against the host certificate. Separate tests call
 * WsFederationNameIdGenerator and the TestKeyService subclass of WsFederationBaseKeyService
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Cydetra.WsFederation.Exceptions;
using Cydetra.WsFederation.Generators;
using Cydetra.WsFederation.Models;
using Cydetra.WsFederation.Services;
using IdentityServerHost;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Protocols.WsFederation;
using Microsoft.IdentityModel.Tokens;
using Microsoft.IdentityModel.Tokens.Saml;
using Microsoft.IdentityModel.Tokens.Saml2;
using Xunit;
using static Cydetra.WsFederation.Tests.EndpointRunner;

namespace Cydetra.WsFederation.Tests;

public class SignInResponseTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    [Theory]
    [InlineData("urn:oasis:names:tc:SAML:2.0:assertion")]
    [InlineData("urn:oasis:names:tc:SAML:1.0:assertion")]
    public async Task SignIn_PostsATokenThatValidatesWithTheMappedClaimsAndNameId(string tokenType)
    {
        // RelyingParties:0:TokenType is the token type of the first configured relying party. Here
        // it is set to the SAML 2.0 or the SAML 1.0 namespace.
        var host = factory.WithWebHostBuilder(b => b.UseSetting("RelyingParties:0:TokenType", tokenType));

        var (_, body) = await Run(host.Services, "wa=wsignin1.0&wtrealm=" + Uri.EscapeDataString(Realm) + "&wctx=ctx42", Alice);

        Assert.Contains("<form action='" + Reply + "' method='post'>", body);
        // Collects every name='...' value='...' pair on the page. Values are HTML-decoded because
        // wresult holds escaped XML.
        var fields = Regex.Matches(body, "name='(\\w+)' value='([^']*)'").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        Assert.Equal("wsignin1.0", fields["wa"]);
        Assert.Equal("ctx42", fields["wctx"]);
        var token = new WsFederationMessage { Wresult = fields["wresult"] }.GetToken();

        // The handler must match the token's SAML version. A SAML 1.0 token would not be read by
        // the SAML 2.0 handler.
        SecurityTokenHandler handler = tokenType == SamlConstants.Namespace ? new SamlSecurityTokenHandler() : new Saml2SecurityTokenHandler();
        // The token must be signed by the host certificate, issued by Issuer and meant for the
        // realm as its audience.
        var user = handler.ValidateToken(token, new TokenValidationParameters
        {
            ValidIssuer = Issuer,
            ValidAudience = Realm,
            IssuerSigningKey = new X509SecurityKey(host.Services.GetRequiredService<X509Certificate2>())
        }, out _);

        // The sub claim comes back as NameIdentifier, and no claim named "sub" remains. Name and
        // email arrive under their mapped claim types.
        Assert.Equal("alice", user.FindFirst(ClaimTypes.NameIdentifier).Value);
        Assert.Equal("Alice", user.FindFirst(ClaimTypes.Name).Value);
        Assert.Equal("alice@example.com", user.FindFirst(ClaimTypes.Email).Value);
        Assert.Null(user.FindFirst("sub"));
    }

    [Fact]
    public async Task SignIn_UserWithoutSub_RedirectsToTheErrorPage()
    {
        // The signed-in user has a name but no sub claim. That ends at the error page rather than
        // throwing.
        var (context, _) = await Run(factory.Services, "wa=wsignin1.0&wtrealm=" + Uri.EscapeDataString(Realm), User(new Claim("name", "Nobody")));

        Assert.StartsWith("/home/error?errorId=", context.Response.Headers.Location.ToString());
    }

    [Fact]
    public async Task NameId_FollowsTheRequestedFormat()
    {
        var generator = new WsFederationNameIdGenerator();
        var claims = Alice.Claims.ToList();

        // When an email-address format is given after the unspecified one, the name ID takes the
        // email claim's value. The format is also recorded in the claim's SAML name-identifier
        // format property.
        var email = await generator.GenerateNameId("alice", claims, Saml2Constants.NameIdentifierFormats.UnspecifiedString, Saml2Constants.NameIdentifierFormats.EmailAddressString);
        Assert.Equal("alice@example.com", email.Value);
        Assert.Equal(Saml2Constants.NameIdentifierFormats.EmailAddressString, email.Properties[Microsoft.IdentityModel.Tokens.Saml2.ClaimProperties.SamlNameIdentifierFormat]);

        // With only the unspecified format, the value is the subject string passed in.
        var unspecified = await generator.GenerateNameId("alice", claims, Saml2Constants.NameIdentifierFormats.UnspecifiedString);
        Assert.Equal("alice", unspecified.Value);
    }

    [Fact]
    public async Task KeyService_RefusesKeysThatCannotSignTokens()
    {
        var certificate = HostKeyService.CreateCertificate();
        var publicOnly = X509CertificateLoader.LoadCertificate(certificate.Export(X509ContentType.Cert));

        // Each key service here must throw. The signing cases are a symmetric key, a certificate
        // without its private key, and the RsaSha256Signature algorithm name. The validation cases
        // are an empty key list and a certificate without its private key.
        await Assert.ThrowsAsync<WsFederationSigningKeyException>(() => new TestKeyService(new SymmetricSecurityKey(new byte[32]), SecurityAlgorithms.RsaSha256).GetSigningCredentials());
        await Assert.ThrowsAsync<WsFederationSigningKeyException>(() => new TestKeyService(new X509SecurityKey(publicOnly), SecurityAlgorithms.RsaSha256).GetSigningCredentials());
        await Assert.ThrowsAsync<WsFederationSigningKeyException>(() => new TestKeyService(new X509SecurityKey(certificate), SecurityAlgorithms.RsaSha256Signature).GetSigningCredentials());
        await Assert.ThrowsAsync<WsFederationValidationKeyException>(() => new TestKeyService(new X509SecurityKey(certificate), SecurityAlgorithms.RsaSha256, validationKeys: []).GetValidationKeys());
        await Assert.ThrowsAsync<WsFederationValidationKeyException>(() => new TestKeyService(new X509SecurityKey(publicOnly), SecurityAlgorithms.RsaSha256).GetValidationKeys());
    }
}

/// <summary>A key service over the key and algorithm a test gives it.</summary>
internal class TestKeyService(SecurityKey key, string algorithm, IEnumerable<SecurityKeyDescriptor> validationKeys = null) : WsFederationBaseKeyService
{
    /// <summary>
    /// Returns the test's key and algorithm unchanged. Any refusal therefore comes from the base
    /// class.
    /// </summary>
    protected override Task<SigningCredentials> GetSigningCredentialsFromKeyStore() => Task.FromResult(new SigningCredentials(key, algorithm));

    /// <summary>
    /// A null list falls back to one descriptor built from the same key and algorithm. An explicit
    /// empty list is passed through as is, which lets a test reach the empty case.
    /// </summary>
    protected override Task<IEnumerable<SecurityKeyDescriptor>> GetValidationKeysFromKeyStore() =>
        Task.FromResult(validationKeys ?? [new SecurityKeyDescriptor(key, algorithm)]);
}
