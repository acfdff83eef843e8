/*
 * Declares license operations: validating for an audience or for the admin UI, verifying, and
 * reading license data.
 */
namespace Cydetra.WsFederation.License;

internal interface ILicenseHandler
{
    LicenseData ValidateAdminUI(string license);

    LicenseData Validate(string licence, string licensee, LicenseAudience audience);

    bool Verify(string license);

    LicenseData Read(string license);
}
