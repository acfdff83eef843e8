using Cydetra.WsFederation.Hosting;
using Cydetra.WsFederation.Validation;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.AspNetCore.Builder
{
    /// <summary>
    /// Starts the WS-Federation plug-in in a host's pipeline
    /// </summary>
    public static class WsFederationApplicationBuilderExtensions
    {
        /// <summary>
        /// Runs the startup validation, which throws when the keys are badly configured, then adds
        /// the WS-Federation middleware.
        /// </summary>
        public static IApplicationBuilder UseIdentityServerWsFederation(this IApplicationBuilder app)
        {
            app.ApplicationServices.GetRequiredService<IWsFederationStartupValidator>()
                .Validate(app.ApplicationServices).GetAwaiter().GetResult();

            return app.UseMiddleware<IdentityServerWsFederationMiddleware>();
        }
    }
}
