/*
 * Pairs a security key with the name of the algorithm it is meant for, so a key store can hand
 * both to the key service. The key service then compares that algorithm string exactly.
 */
using Microsoft.IdentityModel.Tokens;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Models a security key that can be stored
/// </summary>
public class SecurityKeyDescriptor
{
    /// <summary>
    /// Gets the security key.
    /// </summary>
    /// <value>
    /// The security key.
    /// </value>
    public SecurityKey Key { get; }

    /// <summary>
    /// Gets the signing or encryption algorithm associated with the key.
    /// </summary>
    /// <value>
    /// The signing algorithm.
    /// </value>
    public string Algorithm { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SecurityKeyDescriptor"/> class.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="algorithm">The algorithm.</param>
    public SecurityKeyDescriptor(SecurityKey key, string algorithm)
    {
        // Neither argument is checked here; null values are stored as given.
        Key = key;
        Algorithm = algorithm;
    }
}
