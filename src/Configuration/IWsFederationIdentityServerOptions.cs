namespace Cydetra.WsFederation.Configuration;

/// <summary>
/// Models options for IdentityServer
/// </summary>
public interface IWsFederationIdentityServerOptions
{
    /// <summary>
    /// User interaction options
    /// </summary>
    WsFederationIdentityServerUserInteractionOptions UserInteraction { get; }
}
