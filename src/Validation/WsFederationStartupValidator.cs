/*
 * Asks the key service for the signing credentials and the validation keys once at start, so that
 * its checks stop a badly configured host before the first request.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Cydetra.WsFederation.Services;

namespace Cydetra.WsFederation.Validation;

/// <summary>
/// Default WS-Federation startup validator
/// </summary>
public class WsFederationStartupValidator : IWsFederationStartupValidator
{
    /// <summary>
    /// Validates the keys in a scope of the given services.
    /// </summary>
    public async Task Validate(IServiceProvider services)
    {
        using var scope = services.CreateScope();
        var keyService = scope.ServiceProvider.GetRequiredService<IWsFederationKeyService>();
        await keyService.GetSigningCredentials();
        await keyService.GetValidationKeys();
    }
}
