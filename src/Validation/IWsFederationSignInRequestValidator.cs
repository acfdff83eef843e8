using System.Security.Claims;
using System.Threading.Tasks;
using System;

namespace Cydetra.WsFederation.Validation;

/// <summary>
/// Models the sign-in validation
/// </summary>
public interface IWsFederationSignInRequestValidator
{
    /// <summary>
    /// Validates the sign-in.
    /// </summary>
    /// <param name="requestUri"></param>
    /// <returns></returns>
    /// <param name="user"></param>
    Task<WsFederationValidationResult> Validate(Uri requestUri, ClaimsPrincipal user = null);
}
