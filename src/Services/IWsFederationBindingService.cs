using Microsoft.IdentityModel.Protocols.WsFederation;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Binding service.
/// </summary>
public interface IWsFederationBindingService
{
    /// <summary>
    /// Creates a post binding response.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <returns>HTML as string</returns>
    Task<string> CreatePostBindingHtml(WsFederationMessage message);
}
