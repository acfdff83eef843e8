namespace Cydetra.WsFederation.Hosting;

/// <summary>
/// The WS-Federation endpoint name
/// </summary>
public enum WsFederationEndpointName
{
    WsFed = 0
}
