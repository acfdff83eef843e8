/*
 * Holds the public half of the key pair that signs licence keys. The private half does not ship
 * with the product, so GetPrivateKey always throws.
 */
using System;
using System.Security.Cryptography;

namespace Cydetra.WsFederation.Certificate;

internal class LicenseCertificateStore : ICertificateStore
{
    private const string PublicKeyPem = @"-----BEGIN PUBLIC KEY-----
MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAi8yZa+BlgbHs7aHdmvRZ
rqoiyYRfsXLeDazKp2KS7lZG7vylfBme74CUhpYDpSDE3Z9gqhVKfQDPTktHR5Ii
uV9Xl3s/jgQ7Ueri/ygaQSSim90SmvSUlPUmIlz2QCL/ROh+a1S0udUA2ObcNLmz
7MHLL8djghPYuO1sCVYZZD+l58zeioRJIiNWQEApwqrhea0rn1LCw9df5H9PDkB0
X9op1GFUbND8NlgCR14rzNmD7GbrmvjhD6i0m3snhiwEAXmOJ6aO6OnYVSJtBcJY
C7Hwt9yVHcAc4f8/JdvoMBTfOc+QBrsK5xhK14qF22QvUF1t2ApTZoiuRCLvR5j1
FwIDAQAB
-----END PUBLIC KEY-----";

    public RSA GetPublicKey()
    {
        var rsa = RSA.Create();
        rsa.ImportFromPem(PublicKeyPem);
        return rsa;
    }

    public RSA GetPrivateKey()
    {
        throw new NotSupportedException("The licence signing key does not ship with the product");
    }
}
