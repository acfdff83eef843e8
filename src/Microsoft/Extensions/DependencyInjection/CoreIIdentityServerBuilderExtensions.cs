/*
 * Registers the WS-Federation services in the dependency injection container. Options are built
 * once, optionally configured by the caller, and stored as singletons. The router is built from a
 * path-to-name map plus every WsFederationEndpointMapping in the container. Most services use
 * TryAdd, so a registration the host made earlier is kept. The startup validator, relying party
 * stores and endpoint handlers use Add and can pile up.
 */
using Cydetra.WsFederation.Configuration;
using Cydetra.WsFederation.Endpoints;
using Cydetra.WsFederation.Extensions;
using Cydetra.WsFederation.Generators;
using Cydetra.WsFederation.Hosting;
using Cydetra.WsFederation.Models;
using Cydetra.WsFederation.Services;
using Cydetra.WsFederation.Stores;
using Cydetra.WsFederation.Validation;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class CoreIIdentityServerBuilderExtensions
    {
        public static void AddCoreWsFederationRegistrations(this IServiceCollection services, Action<WsFederationOptions> optionsAction = null)
        {
            var wsFederationOptions = new WsFederationOptions();
            if (optionsAction != null)
            {
                // Mutates the same instance that is registered below, so the caller's settings
                // reach every consumer.
                optionsAction(wsFederationOptions);
            }

            services.AddSingleton(wsFederationOptions);
            // CspOptions is read after the callback, so a replacement assigned in the callback is
            // the one registered.
            services.AddSingleton(wsFederationOptions.CspOptions);

            // The single entry is keyed by the configured endpoint path after RemoveTrailingSlash
            // and maps to WsFed.
            var endpointPathToNameMap = new Dictionary<string, WsFederationEndpointName>
            {
                [wsFederationOptions.WsFederationEndpoint.RemoveTrailingSlash()] = WsFederationEndpointName.WsFed
            };

            // The factory runs on first resolve, so it sees mappings added after this method too.
            services.AddSingleton<IWsFederationEndpointRouter>(resolver =>
                new WsFederationEndpointRouter(
                    endpointPathToNameMap,
                    resolver.GetServices<WsFederationEndpointMapping>(),
                    resolver.GetRequiredService<ILogger<WsFederationEndpointRouter>>()));

            // Endpoints
            services.AddWsFederationEndpoint<WsFederationEndpoint>(WsFederationEndpointName.WsFed);
            
            // Plain Add, so calling this method twice registers the startup validator twice.
            services.AddTransient<IWsFederationStartupValidator, WsFederationStartupValidator>();
            services.TryAddTransient<IWsFederationSignInRequestValidator, WsFederationSignInRequestValidator>();
            services.TryAddTransient<IWsFederationSignOutRequestValidator, WsFederationSignOutRequestValidator>();
            services.TryAddTransient<IWsFederationMetadataGenerator, WsFederationMetadataGenerator>();
            services.TryAddTransient<IWsFederationMetadataSerializer, WsFederationMetadataSerializer>();
            services.TryAddTransient<IWsFederationSignInResponseGenerator, WsFederationSignInResponseGenerator>();
            services.TryAddTransient<IWsFederationNameIdGenerator, WsFederationNameIdGenerator>();
            services.TryAddSingleton<ISecurityTokenHandlerFactory, DefaultSecurityTokenHandlerFactory>();
            services.TryAddScoped<IDateTimeService, SystemClockDateTimeService>();
            services.TryAddScoped<IWsFederationNameValueCollectionConverter, WsFederationNameValueCollectionConverter>();
            services.TryAddTransient<IWsFederationBindingService, WsFederationBindingService>();

            // TryAdd lets a handler registered beforehand replace this default.
            services.TryAddTransient<IWsFederationMiddlewareExceptionHandler, NullWsFederationMiddlewareExceptionHandler>();
        }

        public static IServiceCollection AddRelyingPartyStore<T>(this IServiceCollection services)
            where T : class, IRelyingPartyStore
        {
            // AddTransient appends, so resolving a single IRelyingPartyStore returns the last
            // store registered.
            services.AddTransient<IRelyingPartyStore, T>();

            return services;
        }

        public static IServiceCollection AddInMemoryRelyingParties(this IServiceCollection services, IEnumerable<RelyingParty> relyingParties)
        {
            services.AddSingleton(relyingParties);
            services.AddRelyingPartyStore<InMemoryRelyingPartyStore>();

            return services;
        }

        public static IServiceCollection AddWsFederationEndpoint<T>(this IServiceCollection services, WsFederationEndpointName endpoint)
            where T : class, IWsFederationEndpointHandler
        {
            // The handler type is transient, while its mapping is a singleton that pairs the
            // endpoint name with the handler type for the router.
            services.AddTransient<T>();
            services.AddSingleton(new WsFederationEndpointMapping
            {
                Endpoint = endpoint,
                Handler = typeof(T)
            });

            return services;
        }
    }
}
