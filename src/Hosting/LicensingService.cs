/*
 * Rejects a blank licensee or licence key with InvalidLicenseException, checking the licensee
 * first. It then delegates the key check to CachingLicenseHandler for the WSFED audience.
 */
using Cydetra.WsFederation.License;

namespace Cydetra.WsFederation.Hosting;

internal class LicensingService
{
    public static void VerifyLicenseKey(string licensee, string licenseKey)
    {
        var licenseHandler = new CachingLicenseHandler();
        if (string.IsNullOrWhiteSpace(licensee))
        {
            throw new InvalidLicenseException($"Licensee has not been configured in WS-Federation options");
        }

        if (string.IsNullOrWhiteSpace(licenseKey))
        {
            throw new InvalidLicenseException($"License key has not been configured in WS-Federation options");
        }

        licenseHandler.Validate(licenseKey, licensee, LicenseAudience.WSFED);
    }
}
