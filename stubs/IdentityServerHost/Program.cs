/*
 * Stand-in for the IdentityServer host program that loads the WS-Federation plug-in; it is not
 * IdentityServer. It registers the plug-in through its public start, hands in the services of
 * HostServices.cs, and serves the pages that the endpoint redirects to: /account/login,
 * /account/logout and /home/error. The licence settings come from configuration and are empty,
 * so every request to /wsfed through the middleware is refused by the licence check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Cydetra.WsFederation.Configuration;
using Cydetra.WsFederation.Generators;
using Cydetra.WsFederation.Models;
using Cydetra.WsFederation.Services;
using Cydetra.WsFederation.Stores;
using IdentityServerHost;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
var configuration = builder.Configuration;

services.AddCoreWsFederationRegistrations(options =>
{
    options.Licensee = configuration["WsFederation:Licensee"];
    options.LicenseKey = configuration["WsFederation:LicenseKey"];
});
services.AddInMemoryRelyingParties(configuration.GetSection("RelyingParties").Get<List<RelyingParty>>() ?? []);

services.AddMemoryCache();
services.AddHttpContextAccessor();
services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie();

var clients = (configuration.GetSection("Clients").Get<List<ClientSettings>>() ?? []).Select(c => (WsFederationClient)new HostClient(c)).ToList();
services.AddSingleton<IWsFederationClientStore>(new InMemoryClientStore(clients));
services.AddSingleton<IWsFederationResourceStore, ScopeResourceStore>();
services.AddScoped<IWsFederationUserSessionService, CookieUserSession>();
services.AddScoped<IWsFederationPathConfiguration, RequestPathConfiguration>();
services.AddSingleton<IWsFederationIdentityServerOptions, HostOptions>();
services.AddTransient<IWsFederationSignInInteractionGenerator, LoginInteractionGenerator>();
services.AddSingleton<InMemoryMessageStore>();
services.AddSingleton<IWsFederationErrorMessageStore>(sp => sp.GetRequiredService<InMemoryMessageStore>());
services.AddSingleton<IWsFederationIdentityServerLogoutMessageStore>(sp => sp.GetRequiredService<InMemoryMessageStore>());
services.AddSingleton(HostKeyService.CreateCertificate());
services.AddSingleton<IWsFederationKeyService, HostKeyService>();
services.AddTransient<IWsFederationClaimsService, HostClaimsService>();
services.AddTransient<WsFederationBaseReturnUrlParser>();

var app = builder.Build();
app.UseAuthentication();
app.UseIdentityServerWsFederation();

app.MapGet("/", (HttpContext context) => Page("Home", context.User.Identity?.IsAuthenticated == true
    ? "<p>Signed in as " + Encode(context.User.FindFirst("sub")?.Value) + ".</p>"
    : "<p>Not signed in. <a href='/account/login'>Sign in</a></p>"));

app.MapGet("/account/login", (string returnUrl) => LoginForm(returnUrl, null));

app.MapPost("/account/login", async (HttpContext context, WsFederationBaseReturnUrlParser returnUrlParser) =>
{
    var form = await context.Request.ReadFormAsync();
    string userName = form["username"], returnUrl = form["returnUrl"];
    if (string.IsNullOrWhiteSpace(userName))
    {
        return LoginForm(returnUrl, "Enter a user name.");
    }

    // Any non-blank user name signs in with no password check, and the name itself becomes the sub
    // and name claims and the start of the email claim.
    Claim[] claims = [new("sub", userName), new("name", userName), new("email", userName + "@example.com")];
    await context.SignInAsync(new ClaimsPrincipal(new ClaimsIdentity(claims, CookieAuthenticationDefaults.AuthenticationScheme, "name", "role")));
    return Results.Redirect(returnUrlParser.IsValidReturnUrl(returnUrl) ? returnUrl : "/");
});

app.MapGet("/account/logout", async (HttpContext context, InMemoryMessageStore store, string logoutId) =>
{
    var message = store.Find<LogoutMessage>(logoutId);
    var relyingParties = CookieUserSession.TakeRelyingParties(context.User.FindFirst("sub")?.Value);
    await context.SignOutAsync();
    var body = "<p>You are signed out.</p><ul>" + string.Concat(relyingParties.Select(rp => "<li>" + Encode(rp) + "</li>")) + "</ul>";
    if (message?.PostLogoutRedirectUri != null)
    {
        body += "<p><a href='" + Encode(message.PostLogoutRedirectUri) + "'>Return to the application</a></p>";
    }

    return Page("Signed out", body);
});

app.MapGet("/home/error", (InMemoryMessageStore store, string errorId) =>
{
    var error = store.Find<WsFederationErrorMessage>(errorId);
    return Page("Error", error == null
        ? "<p>Unknown error.</p>"
        : "<p>" + Encode(error.Error) + ": " + Encode(error.ErrorDescription) + "</p><p>Request id: " + Encode(error.RequestId) + "</p>");
});

app.Run();

static string Encode(string text) => WebUtility.HtmlEncode(text);

static IResult Page(string title, string body) =>
    Results.Content("<!DOCTYPE html><html><head><title>" + title + "</title></head><body><h1>" + title + "</h1>" + body + "</body></html>", "text/html");

static IResult LoginForm(string returnUrl, string error) => Page("Login",
    (error == null ? "" : "<p>" + Encode(error) + "</p>") +
    "<form method='post' action='/account/login'><input type='hidden' name='returnUrl' value='" + Encode(returnUrl) + "'/>" +
    "<label>User name <input name='username'/></label> <button type='submit'>Sign in</button></form>");

public partial class Program
{
}
