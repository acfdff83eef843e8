/*
 * Writes metadata that is already serialized to the response as an XML body; the endpoint returns
 * this result when a request carries no wa parameter.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Cydetra.WsFederation.Endpoints.Results;

internal class WsFederationMetadataResult : IWsFederationEndpointResult
{
    private readonly string _metadata;

    public WsFederationMetadataResult(string metadata)
    {
        // The string is written unchanged, so it must already be complete XML.
        _metadata = metadata;
    }

    public async Task Execute(HttpContext context)
    {
        context.Response.ContentType = "application/xml";
        await context.Response.WriteAsync(_metadata);
    }
}
