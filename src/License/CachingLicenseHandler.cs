/*
 * Checks licence keys. A key is a JSON LicenseData payload and an RSA SHA-256 (PKCS#1) signature
 * over it, each base64url-encoded and joined by a dot. A key must verify against the public key,
 * name the licensee, cover the audience and not have expired: a Demo licence by the clock, any
 * other by the build date against its expiration plus the grace period. A key that has passed is
 * kept in a static cache, so later checks of it skip the signature.
 */
using System;
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;
using Cydetra.WsFederation.Certificate;

namespace Cydetra.WsFederation.License;

internal class CachingLicenseHandler : ILicenseHandler
{
    private static readonly ConcurrentDictionary<string, LicenseData> ValidatedLicenses = new();

    private readonly ICertificateStore _certificateStore = new LicenseCertificateStore();
    private readonly IBuildDateProvider _buildDateProvider = new AssemblyBuildDateProvider();
    private readonly ISystemClock _systemClock = new SystemClock();

    public LicenseData ValidateAdminUI(string license)
    {
        return this.Validate(license, null, LicenseAudience.AdminUI);
    }

    /// <summary>
    /// A null licensee skips the licensee comparison, as the Admin UI has none.
    /// </summary>
    public LicenseData Validate(string licence, string licensee, LicenseAudience audience)
    {
        LicenseData data = null;
        if (licence == null || !ValidatedLicenses.TryGetValue(licence, out data))
        {
            if (!this.Verify(licence))
            {
                throw new InvalidLicenseException("The licence key is not valid");
            }

            data = this.Read(licence);
        }

        if (licensee != null && !string.Equals(data.Licensee, licensee, StringComparison.Ordinal))
        {
            throw new InvalidLicenseException("The licence key is not issued to " + licensee);
        }

        if (data.Audiences?.Contains(audience) != true)
        {
            throw new InvalidLicenseException("The licence key does not cover " + audience);
        }

        if (data.Type == LicenseType.Demo)
        {
            if (_systemClock.UtcNow >= data.Expiration)
            {
                throw new LicenseExpiredException("The demo licence expired on " + data.Expiration.ToString("yyyy-MM-dd"));
            }
        }
        else
        {
            if (!_buildDateProvider.TryGetBuildDate(out var buildDate))
            {
                throw new BuildTimeStampException("The build time stamp cannot be read");
            }

            if (buildDate > data.Expiration.AddMonths(LicenseConstants.GracePeriodMonths))
            {
                throw new LicenseExpiredException("The licence expired on " + data.Expiration.ToString("yyyy-MM-dd") + " and does not cover this build");
            }
        }

        ValidatedLicenses[licence] = data;
        return data;
    }

    public bool Verify(string license)
    {
        try
        {
            var parts = license.Split('.');
            if (parts.Length != 2)
            {
                return false;
            }

            using var publicKey = _certificateStore.GetPublicKey();
            return publicKey.VerifyData(Base64Url.DecodeFromChars(parts[0]), Base64Url.DecodeFromChars(parts[1]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public LicenseData Read(string license)
    {
        try
        {
            return JsonSerializer.Deserialize<LicenseData>(Base64Url.DecodeFromChars(license.Split('.')[0]))
                ?? throw new InvalidLicenseException("The licence key holds no data");
        }
        catch (Exception ex) when (ex is not InvalidLicenseException)
        {
            throw new InvalidLicenseException("The licence key cannot be read", ex);
        }
    }
}
