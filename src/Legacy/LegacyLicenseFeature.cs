/*
 * Defines two flag enums for legacy licenses, one for validation outcomes and one for license
 * features. Each base member is its own power of two starting at 2, and every combined member is a
 * bitwise OR of base bits. A combined value therefore still contains each of its base flags, so it
 * can be tested with HasFlag.
 */
using System;

namespace Cydetra.WsFederation.Legacy
{
    [Flags]
    public enum LegacyLicenseStatus
    {
        Valid = 2,
        InvalidUserAmount = 4,
        InvalidAuthorityUrl = 8,
        InvalidClientsAmount = 16,
        InvalidExpiryDate = 32,
        InvalidCertificate = 64,
        /// <summary>
        /// The combined statuses are built from the base bits, e.g. 16 | 4 = 20 here, and
        /// InvalidExpiryDateClientsUsersAndAuthorityUrl is 32 | 16 | 4 | 8 = 60.
        /// </summary>
        InvalidClientsAndUsers = InvalidClientsAmount | InvalidUserAmount,
        InvalidClientsAndAuthorityUrl = InvalidClientsAmount | InvalidAuthorityUrl,
        InvalidUsersAndAuthorityUrl = InvalidUserAmount | InvalidAuthorityUrl,
        InvalidClientsUsersAndAuthorityUrl = InvalidClientsAmount | InvalidUserAmount | InvalidAuthorityUrl,
        InvalidExpiryDateAndAuthorityUrl = InvalidExpiryDate | InvalidAuthorityUrl,
        InvalidExpiryDateUsersAndAuthorityUrl = InvalidExpiryDate | InvalidUserAmount | InvalidAuthorityUrl,
        InvalidExpiryDateAndUsers = InvalidExpiryDate | InvalidUserAmount,
        InvalidExpiryDateAndClients = InvalidExpiryDate | InvalidClientsAmount,
        InvalidExpiryDateClientsAndUsers = InvalidExpiryDate | InvalidClientsAmount | InvalidUserAmount,
        InvalidExpiryDateClientsUsersAndAuthorityUrl = InvalidExpiryDate | InvalidClientsAmount | InvalidUserAmount | InvalidAuthorityUrl,
        InvalidExpiryDateClientsAndAuthorityUrl = InvalidExpiryDate | InvalidClientsAmount | InvalidAuthorityUrl,
    }

    [Flags]
    public enum LegacyLicenseType
    {
        Standard = 2,
        UnlimitedUsers = 4,
        WildcardAuthorityUrl = 8,
        UnlimitedClients = 16,
        /// <summary>
        /// The combined types are literals equal to ORs of the base bits: 20 = 16 | 4, 24 = 16 | 8,
        /// 12 = 4 | 8, 28 = 16 | 4 | 8.
        /// </summary>
        UnlimitedClientsAndUsers = 20,
        UnlimitedClientsAndWildcard = 24,
        UnlimitedUsersAndWildcard = 12,
        UnlimitedClientsUsersAndWildcard = 28
    }
}
