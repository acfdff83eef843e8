/*
 * Exposes an RSA public key and an RSA private key, each fetched separately.
 */
using System.Security;
using System.Security.Cryptography;

namespace Cydetra.WsFederation.Certificate;

internal interface ICertificateStore
{
    RSA GetPublicKey();

    RSA GetPrivateKey();
}
