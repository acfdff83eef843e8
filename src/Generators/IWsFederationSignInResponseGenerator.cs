using Cydetra.WsFederation.Validation;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Generators;

/// <summary>
/// Interface for the authorization response generator
/// </summary>
public interface IWsFederationSignInResponseGenerator
{
    /// <summary>
    /// Creates a sign-in response
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    /// <param name="issuerUri"></param>
    Task<GeneratedPostMessage> CreatePostResponse(ValidatedWsFederationMessage request, string issuerUri);
}
