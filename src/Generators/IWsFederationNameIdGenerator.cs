using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Generators;

/// <summary>
/// NameId generator
/// </summary>
public interface IWsFederationNameIdGenerator
{
    /// <summary>
    /// Generates the name identifier
    /// </summary>
    /// <param name="subjectId"></param>
    /// <param name="userClaims"></param>
    /// <param name="defaultFormat"></param>
    /// <param name="requestedFormat"></param>
    /// <returns></returns>
    Task<Claim> GenerateNameId(string subjectId, IList<Claim> userClaims, string defaultFormat,
        string requestedFormat = default);
}
