/*
 * Decides whether a return URL points back at the local WS-Federation endpoint and, if so,
 * validates the sign-in request it carries again. GetValidationResult first checks the URL with
 * IsValidReturnUrl and then fetches the current user from the session service. It makes the local
 * URL absolute with the configured base URL and passes both the URL and the user to the sign-in
 * request validator. The protected members are virtual, so a subclass can change how URLs are made
 * absolute or how query strings are read.
 */
using System;
using System.Collections.Specialized;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Cydetra.WsFederation.Configuration;
using Cydetra.WsFederation.Extensions;
using Cydetra.WsFederation.Validation;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Base class for WS-Federation return URL parser
/// </summary>
public class WsFederationBaseReturnUrlParser
{
    private readonly IWsFederationSignInRequestValidator validator;
    private readonly IWsFederationNameValueCollectionConverter nameValueCollectionConverter;
    private readonly IWsFederationUserSessionService userSession;
    private readonly WsFederationOptions options;
    private readonly IWsFederationPathConfiguration pathConfiguration;
    private readonly ILogger<WsFederationBaseReturnUrlParser> logger;

    /// <summary>
    /// Constructor with dependencies
    /// </summary>
    /// <param name="validator">The validator.</param>
    /// <param name="userSession">The user session.</param>
    /// <param name="nameValueCollectionConverter">The name value collection converter.</param>
    /// <param name="options">The options.</param>
    /// <param name="pathConfiguration">The path configuration.</param>
    /// <param name="logger">The logger.</param>
    /// <exception cref="System.ArgumentNullException">validator or userSession or nameValueCollectionConverter or options or pathConfiguration or logger</exception>
    public WsFederationBaseReturnUrlParser(
        IWsFederationSignInRequestValidator validator,
        IWsFederationUserSessionService userSession,
        IWsFederationNameValueCollectionConverter nameValueCollectionConverter,
        WsFederationOptions options,
        IWsFederationPathConfiguration pathConfiguration,
        ILogger<WsFederationBaseReturnUrlParser> logger)
    {
        this.validator = validator ?? throw new ArgumentNullException(nameof(validator));
        this.userSession = userSession ?? throw new ArgumentNullException(nameof(userSession));
        this.nameValueCollectionConverter = nameValueCollectionConverter ?? throw new ArgumentNullException(nameof(nameValueCollectionConverter));
        this.options = options ?? throw new ArgumentNullException(nameof(options));
        this.pathConfiguration = pathConfiguration ?? throw new ArgumentNullException(nameof(pathConfiguration));
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Determines whether the return URL is a valid ws-fed URL.
    /// </summary>
    /// <param name="returnUrl">The return URL.</param>
    /// <returns>
    ///   <c>true</c> if the specified URL is a valid local ws-fed URL; otherwise, <c>false</c>.
    /// </returns>
    public bool IsValidReturnUrl(string returnUrl)
    {
        // Null and non-local URLs fail at once; the IsLocalUrl extension decides what counts as
        // local.
        if (returnUrl is not null && returnUrl.IsLocalUrl())
        {
            var index = returnUrl.IndexOf('?');
            if (0 <= index)
            {
                // Only the path part is compared with the endpoint, so query values cannot make
                // the match succeed.
                returnUrl = returnUrl[..index];
            }

            // The match is an ordinal, case-sensitive suffix test against the configured endpoint
            // path.
            if (returnUrl.EndsWith(options.WsFederationEndpoint, StringComparison.Ordinal))
            {
                // A URL that names the endpoint but has no query is rejected. Example with
                // endpoint '/wsfed': '/wsfed?wa=wsignin1.0' returns true, while '/wsfed' and
                // '/WsFed?wa=x' return false.
                if (0 <= index)
                {
                    logger.LogTrace("wsfed - returnUrl is valid");
                    return true;
                }
            }
        }

        logger.LogTrace("wsfed - returnUrl is not valid");
        return false;
    }

    /// <summary>
    /// Gets the validation result.
    /// </summary>
    /// <param name="returnUrl">The return URL.</param>
    /// <returns></returns>
    protected virtual async Task<WsFederationValidationResult> GetValidationResult(string returnUrl)
    {
        // The user is read only after the URL has passed, so invalid URLs never reach the session
        // service or the validator.
        if (IsValidReturnUrl(returnUrl))
        {
            var user = await userSession.GetUser();
            return await validator.Validate(new Uri(GetAbsoluteUrl(returnUrl), UriKind.Absolute), user);
        }

        logger.LogTrace("wsfed - No WsFederationValidationResult being returned");

        // When the URL is not a WS-Federation return URL, callers get null rather than a failed
        // result, and they must check for it.
        return null;
    }

    /// <summary>
    /// Reads the query string values as NameValueCollection.
    /// </summary>
    /// <param name="url">The URL.</param>
    /// <returns></returns>
    protected virtual NameValueCollection ReadQueryStringAsNameValueCollection(string url)
    {
        if (url != null)
        {
            // With the default converter each query key keeps only its first value.
            return this.nameValueCollectionConverter.Convert(url.ReadQueryStringAsDictionary());
        }

        return null;
    }

    /// <summary>
    /// Gets the absolute URL.
    /// </summary>
    /// <param name="url">The URL.</param>
    /// <returns></returns>
    protected virtual string GetAbsoluteUrl(string url)
    {
        if (url is not null && url.IsLocalUrl())
        {
            // The base URL's trailing slash is removed before the local path is appended, so the
            // two are not joined by a double slash. Example: base 'B/' and '/wsfed?wa=x' become
            // 'B/wsfed?wa=x'. Non-local URLs are returned unchanged.
            url = this.pathConfiguration.BaseUrl.RemoveTrailingSlash() + url;
        }

        return url;
    }
}
