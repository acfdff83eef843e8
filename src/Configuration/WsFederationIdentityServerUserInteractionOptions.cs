namespace Cydetra.WsFederation.Configuration;

/// <summary>
/// Models the user interaction pages of IdentityServer that the WS-Federation endpoint redirects to
/// </summary>
public class WsFederationIdentityServerUserInteractionOptions
{
    /// <summary>
    /// Gets or sets the login URL. Defaults to /account/login.
    /// </summary>
    public string LoginUrl { get; set; } = "/account/login";

    /// <summary>
    /// Gets or sets the name of the return URL parameter of the login page. Defaults to returnUrl.
    /// </summary>
    public string LoginReturnUrlParameter { get; set; } = "returnUrl";

    /// <summary>
    /// Gets or sets the logout URL. Defaults to /account/logout.
    /// </summary>
    public string LogoutUrl { get; set; } = "/account/logout";

    /// <summary>
    /// Gets or sets the name of the logout id parameter of the logout page. Defaults to logoutId.
    /// </summary>
    public string LogoutIdParameter { get; set; } = "logoutId";

    /// <summary>
    /// Gets or sets the error URL. Defaults to /home/error.
    /// </summary>
    public string ErrorUrl { get; set; } = "/home/error";

    /// <summary>
    /// Gets or sets the name of the error id parameter of the error page. Defaults to errorId.
    /// </summary>
    public string ErrorIdParameter { get; set; } = "errorId";
}
