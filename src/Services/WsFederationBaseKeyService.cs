/*
 * Checks the keys that a subclass loads from its key store before they are used for WS-Federation
 * signing and validation. GetSigningCredentials accepts a credential only if its key is an
 * X509SecurityKey, its private key is known to exist, and its algorithm string is exactly
 * SecurityAlgorithms.RsaSha256. GetValidationKeys applies the same three checks to every stored
 * key descriptor and also rejects a null or empty set. Each check throws at the first failure
 * instead of filtering, so one bad key stops the whole call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
using Cydetra.WsFederation.Exceptions;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Base class for WS-Federation key service
/// </summary>
/// <seealso cref="IWsFederationKeyService" />
public abstract class WsFederationBaseKeyService : IWsFederationKeyService
{
    /// <summary>
    /// Get signing credentials from key store
    /// </summary>
    /// <returns>The signing credentials</returns>
    /// <remarks>
    /// The signing credentials must:
    /// - be of type X509SecurityKey
    /// - has a signature algorithm of RS256
    /// - has a private key
    /// </remarks>
    protected abstract Task<SigningCredentials> GetSigningCredentialsFromKeyStore();

    /// <summary>
    /// Returns signing credentials
    /// </summary>
    /// <returns>The signing credentials</returns>
    /// <exception cref="WsFederationSigningKeyException">
    /// Invalid or missing signing credentials.
    /// or
    /// Must be of type 'X509SecurityKey'.
    /// or
    /// The signing credentials must have a private key available.
    /// or
    /// Invalid signing algorithm. Must use 'RS256'.
    /// </exception>
    public async Task<SigningCredentials> GetSigningCredentials()
    {
        var signingCredentials = await this.GetSigningCredentialsFromKeyStore();

        // A null credential, a null key and a non-X509 key all fail this one pattern match and get
        // the same message.
        if (!(signingCredentials?.Key is X509SecurityKey credSecurityKey))
        {
            throw new WsFederationSigningKeyException("Missing or invalid signing credentials. Must be of type '" + nameof(X509SecurityKey) + "'");
        }

        // PrivateKeyStatus.Unknown is rejected as well as DoesNotExist; only Exists passes.
        if (credSecurityKey.PrivateKeyStatus != PrivateKeyStatus.Exists)
        {
            throw new WsFederationSigningKeyException("Invalid signing credentials. Must have a private key.");
        }

        // The comparison is ordinal string equality. An algorithm named in another form, such as
        // SecurityAlgorithms.RsaSha256Signature, is rejected even though it also names RSA with
        // SHA-256.
        if (signingCredentials.Algorithm != SecurityAlgorithms.RsaSha256)
        {
            throw new WsFederationSigningKeyException("Invalid signing credentials. Must use '" + SecurityAlgorithms.RsaSha256 + "' algorithm");
        }

        return signingCredentials;
    }

    /// <summary>
    /// Gets validation keys from the key store
    /// </summary>
    /// <returns>Collection of security keys</returns>
    protected abstract Task<IEnumerable<SecurityKeyDescriptor>> GetValidationKeysFromKeyStore();

    /// <summary>
    /// Returns the collection of validation keys
    /// </summary>
    /// <returns>The collection of validation keys</returns>
    /// <exception cref="WsFederationValidationKeyException">Missing or invalid validation keys</exception>
    /// <exception cref="WsFederationValidationKeyException">
    /// Missing or invalid validation key ({vk.Key.KeyId}). Must be of type '{nameof(X509SecurityKey)}'
    /// or
    /// Missing or invalid validation key ({vk.Key.KeyId}). Must use '{SecurityAlgorithms.RsaSha256}' algorithm
    /// </exception>
    public async Task<IEnumerable<SecurityKey>> GetValidationKeys()
    {
        // ToArray enumerates the store's result once, so the checks and the returned keys see the
        // same snapshot.
        var keys = (await this.GetValidationKeysFromKeyStore())?.ToArray();

        if (keys is null || !keys.Any())
        {
            throw new WsFederationValidationKeyException("Missing or invalid validation keys");
        }

        foreach (var vk in keys)
        {
            if (!(vk.Key is X509SecurityKey credSecurityKey))
            {
                throw new WsFederationValidationKeyException($"Missing or invalid validation key ({vk.Key.KeyId}). Must be of type '{nameof(X509SecurityKey)}'");
            }

            // Validation keys are held to the private key rule as well, so a certificate with only
            // a public key stops the call here.
            if (credSecurityKey.PrivateKeyStatus != PrivateKeyStatus.Exists)
            {
                throw new WsFederationValidationKeyException("Invalid validation key (" + vk.Key.KeyId + "). Must have a private key.");
            }

            // The algorithm is read from the descriptor, not from the key, so the descriptor's
            // string must equal RsaSha256 exactly.
            if (vk.Algorithm != SecurityAlgorithms.RsaSha256)
            {
                throw new WsFederationValidationKeyException($"Invalid validation key ({vk.Key.KeyId}). Must use '{SecurityAlgorithms.RsaSha256}' algorithm");
            }
        }

        // Only the keys are returned, and the algorithm strings are dropped once checked. The
        // projection runs lazily over the array that was just checked.
        return keys.Select(vk => vk.Key);
    }
}
