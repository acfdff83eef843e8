/*
 * Renders a WS-Federation message as an HTML page whose form posts the message parameters to the
 * issuer address. Script submits the page on load, and without script the noscript block offers a
 * Continue button.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols.WsFederation;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Default WS-Federation binding service
/// </summary>
public class WsFederationBindingService : IWsFederationBindingService
{
    /// <summary>
    /// Creates the HTML response for HTTP-POST binding.
    /// </summary>
    /// <returns>
    /// The HTML response.
    /// </returns>
    public Task<string> CreatePostBindingHtml(WsFederationMessage message)
    {
        if (message == null) throw new ArgumentNullException(nameof(message));

        var html = @"<html>
<head>
    <meta http-equiv='X-UA-Compatible' content='IE=edge' />
    <base target='_self'/>
    <title>Working...</title>
</head>
<body>
<form action='{uri}' method='post'>
    {input}
    <noscript>
        <p><strong>Note:</strong> Since your browser does not support JavaScript,
        you must press the Continue button once to proceed.</p>
        <input type='submit' value='Continue'/>
    </noscript>
</form>
<script>window.addEventListener('load', function(){document.forms[0].submit();});</script>
</body>
</html>";

        html = html.Replace("{uri}", message.IssuerAddress);

        var sb = new StringBuilder();

        foreach (var p in message.Parameters)
        {
            // Keys and values are HTML-encoded so that quotes and angle brackets in token data
            // stay inside the attribute. Inputs appear in the order the message parameters
            // enumerate.
            sb.AppendFormat("    <input type='hidden' name='{0}' value='{1}'/>", WebUtility.HtmlEncode(p.Key), WebUtility.HtmlEncode(p.Value));
            sb.AppendLine();
        }

        html = html.Replace("{input}", sb.ToString());

        // The work is synchronous, so a completed task is returned.
        return Task.FromResult(html);
    }
}
