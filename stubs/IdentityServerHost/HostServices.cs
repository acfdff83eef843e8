/*
 * Stand-in for the services that the IdentityServer host hands in to the WS-Federation plug-in,
 * as small in-memory classes: clients and scopes from configuration, the user session from the
 * cookie, the request's paths, login when nobody is signed in, error and logout messages kept by
 * id, a self-signed signing certificate made at start, and the user's claims of the requested types.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Cydetra.WsFederation.Configuration;
using Cydetra.WsFederation.Endpoints.Results;
using Cydetra.WsFederation.Generators;
using Cydetra.WsFederation.Models;
using Cydetra.WsFederation.Services;
using Cydetra.WsFederation.Stores;
using Cydetra.WsFederation.Validation;

namespace IdentityServerHost;

/// <summary>A client as appsettings.json gives it.</summary>
public class ClientSettings
{
    public string ClientId { get; set; }
    public string ClientName { get; set; }
    public string ProtocolType { get; set; }
    public int TokenLifetime { get; set; } = 300;
    public string[] AllowedScopes { get; set; } = [];
    public string[] RedirectUris { get; set; } = [];
    public string[] PostLogoutRedirectUris { get; set; } = [];
}

/// <summary>A client of this host; its raw client is its own JSON.</summary>
public class HostClient : WsFederationClient
{
    public HostClient(ClientSettings settings)
    {
        ClientId = settings.ClientId;
        ClientName = settings.ClientName;
        ProtocolType = settings.ProtocolType;
        TokenLifetime = settings.TokenLifetime;
        AllowedScopes = new HashSet<string>(settings.AllowedScopes);
        RedirectUris = new HashSet<string>(settings.RedirectUris);
        PostLogoutRedirectUris = new HashSet<string>(settings.PostLogoutRedirectUris);
        RawClient = JsonSerializer.Serialize(settings);
    }
}

public class InMemoryClientStore(IEnumerable<WsFederationClient> clients) : IWsFederationClientStore
{
    public Task<WsFederationClient> FindClientById(string clientId) =>
        Task.FromResult(clients.FirstOrDefault(c => c.ClientId == clientId));
}

/// <summary>Scopes openid, profile and email ask for the claim types sub, name and email.</summary>
public class ScopeResourceStore : IWsFederationResourceStore
{
    private static readonly Dictionary<string, string> ClaimTypeOfScope = new() { ["openid"] = "sub", ["profile"] = "name", ["email"] = "email" };

    public Task<IList<string>> GetRequestedClaimTypes(IEnumerable<string> scopes) =>
        Task.FromResult<IList<string>>(scopes.Where(ClaimTypeOfScope.ContainsKey).Select(s => ClaimTypeOfScope[s]).ToList());
}

/// <summary>The user from the cookie, and the realms signed in to, by subject id.</summary>
public class CookieUserSession(IHttpContextAccessor accessor) : IWsFederationUserSessionService
{
    private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, bool>> RealmsOfSubject = new();

    public Task<ClaimsPrincipal> GetUser() => Task.FromResult(accessor.HttpContext?.User);

    public Task AddRelyingParty(string serviceProviderId)
    {
        var sub = accessor.HttpContext?.User.FindFirst("sub")?.Value;
        if (sub != null)
        {
            RealmsOfSubject.GetOrAdd(sub, _ => new())[serviceProviderId] = true;
        }

        return Task.CompletedTask;
    }

    public static ICollection<string> TakeRelyingParties(string sub) =>
        sub != null && RealmsOfSubject.TryRemove(sub, out var realms) ? realms.Keys : [];
}

/// <summary>Paths from the current request; the issuer is the base URL.</summary>
public class RequestPathConfiguration(IHttpContextAccessor accessor) : IWsFederationPathConfiguration
{
    private HttpRequest Request => accessor.HttpContext.Request;
    public string Host => Request.Scheme + "://" + Request.Host;
    public string BasePath => Request.PathBase.Value;
    public string BaseUrl => Host + BasePath;
    public string IssuerUri => BaseUrl;
}

public class HostOptions : IWsFederationIdentityServerOptions
{
    public WsFederationIdentityServerUserInteractionOptions UserInteraction { get; } = new();
}

/// <summary>Asks for login when nobody is signed in, else for nothing.</summary>
public class LoginInteractionGenerator : IWsFederationSignInInteractionGenerator
{
    public Task<WsFederationInteractionResponse> ProcessInteraction(ValidatedWsFederationMessage request) =>
        Task.FromResult(request.Subject?.Identity?.IsAuthenticated == true ? WsFederationInteractionResponse.None() : WsFederationInteractionResponse.Login());

    public Task<WsFederationCustomInteractionResult> HandleCustomInteraction(ValidatedWsFederationMessage request, HttpContext httpContext) =>
        throw new NotSupportedException("This host asks for no custom interaction");
}

public record LogoutMessage(string ClientId, string SubjectId, string PostLogoutRedirectUri);

/// <summary>Error and logout messages, kept in memory by id.</summary>
public class InMemoryMessageStore : IWsFederationErrorMessageStore, IWsFederationIdentityServerLogoutMessageStore
{
    private readonly ConcurrentDictionary<string, object> _messages = new();

    public Task<string> Store(WsFederationErrorMessage errorMessage) => Task.FromResult(this.Add(errorMessage));

    public Task<WsFederationLogoutMessageStoreResult> Store(WsFederationClient client, ClaimsPrincipal user, string postLogoutRedirectUri) =>
        Task.FromResult(new WsFederationLogoutMessageStoreResult { Id = this.Add(new LogoutMessage(client?.ClientId, user?.FindFirst("sub")?.Value, postLogoutRedirectUri)) });

    public T Find<T>(string id) where T : class => id != null && _messages.TryGetValue(id, out var message) ? message as T : null;

    private string Add(object message)
    {
        var id = Guid.NewGuid().ToString("N");
        _messages[id] = message;
        return id;
    }
}

/// <summary>Signs with a self-signed RSA certificate made at start.</summary>
public class HostKeyService(X509Certificate2 certificate) : WsFederationBaseKeyService
{
    public static X509Certificate2 CreateCertificate()
    {
        var request = new CertificateRequest("CN=IdentityServerHost", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    }

    protected override Task<SigningCredentials> GetSigningCredentialsFromKeyStore() =>
        Task.FromResult(new SigningCredentials(new X509SecurityKey(certificate), SecurityAlgorithms.RsaSha256));

    protected override Task<IEnumerable<SecurityKeyDescriptor>> GetValidationKeysFromKeyStore() =>
        Task.FromResult<IEnumerable<SecurityKeyDescriptor>>([new SecurityKeyDescriptor(new X509SecurityKey(certificate), SecurityAlgorithms.RsaSha256)]);
}

/// <summary>Issues the user's claims of the requested types.</summary>
public class HostClaimsService(IWsFederationResourceStore resourceStore, ILogger<IWsFederationClaimsService> logger)
    : WsFederationBaseClaimsService(resourceStore, logger)
{
    protected override Task<IList<Claim>> GetIssuedClaims(ClaimsPrincipal subject, IEnumerable<string> requestedClaimTypes, WsFederationClient client) =>
        Task.FromResult<IList<Claim>>(subject.Claims.Where(c => requestedClaimTypes.Contains(c.Type)).ToList());
}
