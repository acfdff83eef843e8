/*
 * These tests call LicensingService.VerifyLicenseKey with a blank licensee, an empty key,
 * arbitrary text and a forged key, and expect InvalidLicenseException each time. The forged key
 * also shows that CachingLicenseHandler reports failure as false and can still read the payload.
 */
using System;
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using Cydetra.WsFederation.Hosting;
using Cydetra.WsFederation.License;
using Xunit;

namespace Cydetra.WsFederation.Tests;

public class LicenseTests
{
    [Fact]
    public void VerifyLicenseKey_RefusesBlankSettingsMalformedAndForgedKeys()
    {
        var payload = "{\"Licensee\":\"Acme\",\"Audiences\":[3],\"Type\":1,\"Expiration\":\"2099-01-01T00:00:00Z\"}";
        // The key is two Base64Url parts joined by a dot: a well-formed payload and 256 random
        // bytes in place of a signature.
        var forged = Base64Url.EncodeToString(Encoding.UTF8.GetBytes(payload)) + "." + Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(256));

        Assert.Contains("Licensee", Assert.Throws<InvalidLicenseException>(() => LicensingService.VerifyLicenseKey(" ", forged)).Message);
        Assert.Contains("License key", Assert.Throws<InvalidLicenseException>(() => LicensingService.VerifyLicenseKey("Acme", "")).Message);
        Assert.Throws<InvalidLicenseException>(() => LicensingService.VerifyLicenseKey("Acme", "not a licence key"));
        Assert.Throws<InvalidLicenseException>(() => LicensingService.VerifyLicenseKey("Acme", forged));
        // Verify returns false on the forged key instead of throwing. Read still decodes the
        // payload and returns its licensee.
        Assert.False(new CachingLicenseHandler().Verify(forged));
        Assert.Equal("Acme", new CachingLicenseHandler().Read(forged).Licensee);
    }
}
