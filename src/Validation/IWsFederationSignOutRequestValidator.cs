using System.Security.Claims;
using System.Threading.Tasks;
using System;

namespace Cydetra.WsFederation.Validation;

/// <summary>
/// Interface for sign-out validation
/// </summary>
public interface IWsFederationSignOutRequestValidator
{
    /// <summary>
    /// Validates the sign-out.
    /// </summary>
    /// <param name="requestUri"></param>
    /// <returns></returns>
    /// <param name="user"></param>
    Task<WsFederationValidationResult> Validate(Uri requestUri, ClaimsPrincipal user = null);
}
