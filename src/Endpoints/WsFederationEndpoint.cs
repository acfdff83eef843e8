/*
 * The WS-Federation endpoint. It reads the message from the query of a GET or the form of a POST
 * and acts on wa: none returns the metadata, wsignin1.0 signs in, a sign-out action signs out.
 * Invalid requests and interaction errors are stored and redirected to the error page.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Protocols.WsFederation;
using Cydetra.WsFederation.Configuration;
using Cydetra.WsFederation.Endpoints.Results;
using Cydetra.WsFederation.Exceptions;
using Cydetra.WsFederation.Generators;
using Cydetra.WsFederation.Logging;
using Cydetra.WsFederation.Models;
using Cydetra.WsFederation.Services;
using Cydetra.WsFederation.Stores;
using Cydetra.WsFederation.Validation;

namespace Cydetra.WsFederation.Endpoints;

/// <summary>
/// Turns one request into a result object without writing the response body itself; the caller must
/// execute the returned result to send anything to the browser.
/// </summary>
internal class WsFederationEndpoint : IWsFederationEndpointHandler
{
    private readonly IWsFederationMetadataGenerator _metadataGenerator;
    private readonly IWsFederationMetadataSerializer _metadataSerializer;
    private readonly IWsFederationPathConfiguration _pathConfiguration;
    private readonly IWsFederationUserSessionService _userSession;
    private readonly IWsFederationSignInRequestValidator _signInValidator;
    private readonly IWsFederationSignOutRequestValidator _signOutValidator;
    private readonly IWsFederationSignInInteractionGenerator _interactionGenerator;
    private readonly IWsFederationSignInResponseGenerator _responseGenerator;
    private readonly IWsFederationErrorMessageStore _errorMessageStore;
    private readonly IWsFederationIdentityServerLogoutMessageStore _logoutMessageStore;
    private readonly IWsFederationIdentityServerOptions _identityServerOptions;
    private readonly WsFederationOptions _options;
    /// <summary>
    /// The sign-in page's CSP comes from this injected instance, not from _options.CspOptions.
    /// </summary>
    private readonly WsFederationCspOptions _cspOptions;
    private readonly ILogger<WsFederationEndpoint> _logger;

    public WsFederationEndpoint(
        IWsFederationMetadataGenerator metadataGenerator,
        IWsFederationMetadataSerializer metadataSerializer,
        IWsFederationPathConfiguration pathConfiguration,
        IWsFederationUserSessionService userSession,
        IWsFederationSignInRequestValidator signInValidator,
        IWsFederationSignOutRequestValidator signOutValidator,
        IWsFederationSignInInteractionGenerator interactionGenerator,
        IWsFederationSignInResponseGenerator responseGenerator,
        IWsFederationErrorMessageStore errorMessageStore,
        IWsFederationIdentityServerLogoutMessageStore logoutMessageStore,
        IWsFederationIdentityServerOptions identityServerOptions,
        WsFederationOptions options,
        WsFederationCspOptions cspOptions,
        ILogger<WsFederationEndpoint> logger)
    {
        _metadataGenerator = metadataGenerator;
        _metadataSerializer = metadataSerializer;
        _pathConfiguration = pathConfiguration;
        _userSession = userSession;
        _signInValidator = signInValidator;
        _signOutValidator = signOutValidator;
        _interactionGenerator = interactionGenerator;
        _responseGenerator = responseGenerator;
        _errorMessageStore = errorMessageStore;
        _logoutMessageStore = logoutMessageStore;
        _identityServerOptions = identityServerOptions;
        _options = options;
        _cspOptions = cspOptions;
        _logger = logger;
    }

    public async Task<IWsFederationEndpointResult> Process(HttpContext context)
    {
        var request = context.Request;
        QueryString query;
        // A POST form is re-encoded as a query string so that GET and POST requests both go
        // through the same URI parsing below.
        if (HttpMethods.IsGet(request.Method))
        {
            query = request.QueryString;
        }
        else if (HttpMethods.IsPost(request.Method))
        {
            query = QueryString.Create(await request.ReadFormAsync());
        }
        else
        {
            // Verbs other than GET and POST throw instead of redirecting to the error page, so the
            // caller has to handle this exception.
            throw new WsFederationUnSupportedHttpVerbException("HTTP verb " + request.Method + " is not supported by the WS-Federation endpoint");
        }

        var requestUri = new Uri(UriHelper.BuildAbsolute(request.Scheme, request.Host, request.PathBase, request.Path, query));
        var message = WsFederationMessage.FromUri(requestUri);
        // A missing or empty wa means a metadata request; the metadata is generated and serialized
        // again on each such request.
        if (string.IsNullOrEmpty(message.Wa))
        {
            var metadata = await _metadataGenerator.GenerateMetadata(_pathConfiguration.BaseUrl, _pathConfiguration.IssuerUri);
            return new WsFederationMetadataResult(await _metadataSerializer.Serialize(metadata));
        }

        // A wa that is neither a sign-in nor a sign-out action falls through to the exception
        // below.
        if (message.IsSignInMessage)
        {
            return await this.ProcessSignIn(context, requestUri);
        }

        if (message.IsSignOutMessage)
        {
            return await this.ProcessSignOut(context, requestUri);
        }

        throw new WsFederationUnknownMessageTypeException("Unknown WS-Federation message type: " + message.Wa);
    }

    private async Task<IWsFederationEndpointResult> ProcessSignIn(HttpContext context, Uri requestUri)
    {
        var user = await _userSession.GetUser();
        // The session user goes to the validator together with the URI; a failed validation stops
        // here before any interaction is checked.
        var validation = await _signInValidator.Validate(requestUri, user);
        if (validation.IsError)
        {
            return await this.ErrorRedirect(context, validation.Error, validation.ErrorDescription);
        }

        var validatedRequest = validation.ValidatedRequest;
        _logger.LogDebug("Validated WS-Federation sign-in request: {request}", new ValidatedWsFederationRequestLog(validatedRequest));

        // Steps run in a fixed order: validation, then interaction, then the token response, and
        // any error along the way ends in an error redirect.
        var interaction = await _interactionGenerator.ProcessInteraction(validatedRequest);
        if (interaction.IsError)
        {
            return await this.ErrorRedirect(context, interaction.ErrorMessage, interaction.ErrorDescription);
        }

        var userInteraction = _identityServerOptions.UserInteraction;
        if (interaction.IsLogin)
        {
            // The return URL points back to this endpoint with the original message parameters, so
            // the same request is processed again after login. With base path /idp and endpoint
            // /wsfed it becomes /idp/wsfed?wa=wsignin1.0&wtrealm=...
            var returnUrl = _pathConfiguration.BasePath + _options.WsFederationEndpoint + QueryString.Create(validatedRequest.Message.Parameters);
            return new WsFederationRedirectResult(QueryHelpers.AddQueryString(userInteraction.LoginUrl, userInteraction.LoginReturnUrlParameter, returnUrl));
        }

        if (interaction.IsCustom)
        {
            // A custom interaction hands control to the generator, which receives the HttpContext
            // and returns its own result.
            return await _interactionGenerator.HandleCustomInteraction(validatedRequest, context);
        }

        var response = await _responseGenerator.CreatePostResponse(validatedRequest, _pathConfiguration.IssuerUri);
        // The response is logged before its error check, so failed responses are logged as well.
        _logger.LogInformation("WS-Federation sign-in response: {response}", new SignInResponseLog(validatedRequest, response));
        if (response.IsError)
        {
            return await this.ErrorRedirect(context, response.Error, response.ErrorDescription);
        }

        // The realm is recorded in the session only after a response has been created without
        // error.
        await _userSession.AddRelyingParty(validatedRequest.Message.Wtrealm);
        return new WsFederationSignInResult(response.FormPostHtml, _cspOptions);
    }

    private async Task<IWsFederationEndpointResult> ProcessSignOut(HttpContext context, Uri requestUri)
    {
        var user = await _userSession.GetUser();
        var validation = await _signOutValidator.Validate(requestUri, user);
        if (validation.IsError)
        {
            return await this.ErrorRedirect(context, validation.Error, validation.ErrorDescription);
        }

        var validatedRequest = validation.ValidatedRequest;
        // The client, the user and wreply are stored together, and only the stored id travels in
        // the redirect to the logout page.
        var stored = await _logoutMessageStore.Store(validatedRequest.Client, user, validatedRequest.Message.Wreply);
        var userInteraction = _identityServerOptions.UserInteraction;
        return new WsFederationRedirectResult(QueryHelpers.AddQueryString(userInteraction.LogoutUrl, userInteraction.LogoutIdParameter, stored.Id));
    }

    private async Task<IWsFederationEndpointResult> ErrorRedirect(HttpContext context, string error, string errorDescription)
    {
        // The error is logged and then stored with the request's trace identifier; the browser
        // only receives the id of the stored error.
        _logger.LogError("WS-Federation request failed: {error} {errorDescription}", error, errorDescription);
        var id = await _errorMessageStore.Store(new WsFederationErrorMessage
        {
            Error = error,
            ErrorDescription = errorDescription,
            RequestId = context.TraceIdentifier
        });

        var userInteraction = _identityServerOptions.UserInteraction;
        // With ErrorUrl /home/error, ErrorIdParameter errorId and id abc, the redirect goes to
        // /home/error?errorId=abc.
        return new WsFederationRedirectResult(QueryHelpers.AddQueryString(userInteraction.ErrorUrl, userInteraction.ErrorIdParameter, id));
    }
}
