namespace Cydetra.WsFederation.Configuration;

/// <summary>
/// Models configuration on how to split the incoming request URL
/// </summary>
public interface IWsFederationPathConfiguration
{
    /// <summary>
    /// The HTTP request host name, e.g. http://yourdomain.com
    /// </summary>
    string Host { get; }

    /// <summary>
    /// The HTTP request path base without trailing slash, 
    /// e.g. http://yourdomain.com/core - would be /core
    /// </summary>
    string BasePath { get; }

    /// <summary>
    /// The base URL, e.g. http://yourdomain.com/core
    /// </summary>
    string BaseUrl { get; }

    /// <summary>
    /// The issuer name
    /// </summary>
    string IssuerUri { get; }
}
