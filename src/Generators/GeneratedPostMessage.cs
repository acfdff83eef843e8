namespace Cydetra.WsFederation.Generators;

/// <summary>
/// A Ws-Federation message containing an HTML document with an HTTP POST of the message
/// </summary>
public class GeneratedPostMessage : GeneratedMessage
{
    /// <summary>
    /// Gets or sets the ws-fed form post document HTML.
    /// </summary>
    /// <value>
    /// The form post HTML.
    /// </value>
    public string FormPostHtml { get; set; }
}
