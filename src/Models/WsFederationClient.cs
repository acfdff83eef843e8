/*
 * Describes a relying party client in a protocol-neutral form and keeps the client's raw JSON, so
 * the original model can be recovered. Subclasses fill the properties through protected setters,
 * and the collections start as empty hash sets, so duplicate entries collapse. ToClient
 * deserializes RawClient into any type the caller names.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Cydetra.WsFederation.Models;

/// <summary>
/// Models a ws-federation client
/// </summary>
public abstract class WsFederationClient
{
    /// <summary>
    /// Gets the client identifier.
    /// </summary>
    public string ClientId { get; protected set; }

    /// <summary>
    /// Gets the client name.
    /// </summary>
    public string ClientName { get; protected set; }

    /// <summary>
    /// Gets the protocol type.
    /// </summary>
    public string ProtocolType { get; protected set; }

    /// <summary>
    /// Gets the token lifetime.
    /// </summary>
    public int TokenLifetime { get; protected set; } = 300;

    /// <summary>
    /// Gets the allowed scopes.
    /// </summary>
    public ICollection<string> AllowedScopes { get; protected set; } = new HashSet<string>();

    /// <summary>
    /// Gets the redirect uris.
    /// </summary>
    public ICollection<string> RedirectUris { get; protected set; } = new HashSet<string>();

    /// <summary>
    /// Gets the post logout redirect uris.
    /// </summary>
    public ICollection<string> PostLogoutRedirectUris { get; set; } = new HashSet<string>();

    /// <summary>
    /// Gets the identity provider restrictions.
    /// </summary>
    public ICollection<string> IdentityProviderRestrictions { get; protected set; } = new HashSet<string>();

    /// <summary>
    /// Gets the original raw client.
    /// </summary>
    public string RawClient { get; protected set; }

    /// <summary>
    /// Parses the raw client as a model instance of given Client type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns>Original client as instance of given type</returns>
    public virtual T ToClient<T>()
    {
        // Property names match case-insensitively, so a JSON key 'clientId' fills a ClientId
        // property. A null RawClient makes the serializer throw ArgumentNullException, and JSON
        // members with no matching property are ignored.
        return JsonSerializer.Deserialize<T>(RawClient, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
    }
}
