/*
 * Writes the WS-Federation metadata for a configuration as an XML string, without an XML
 * declaration. It does this by running the library's metadata serializer over an in-memory writer.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.IdentityModel.Protocols.WsFederation;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Default serializer for WS-Federation metadata
/// </summary>
/// <seealso cref="IWsFederationMetadataSerializer" />
public class WsFederationMetadataSerializer : IWsFederationMetadataSerializer
{
    /// <summary>
    /// Serializes the specified configuration to XML.
    /// </summary>
    /// <param name="config">The configuration.</param>
    /// <returns>Serialized metadata</returns>
    /// <exception cref="ArgumentNullException">If config is null</exception>
    public Task<string> Serialize(WsFederationConfiguration config)
    {
        if (config == null) throw new ArgumentNullException(nameof(config));

        var sb = new StringBuilder(512);
        // The full name is needed because this class shares its simple name with the library
        // serializer.
        var serializer = new Microsoft.IdentityModel.Protocols.WsFederation.WsFederationMetadataSerializer();

        using (var sw = new StringWriter(sb))
        using (var xw = XmlWriter.Create(sw, new XmlWriterSettings
        {
            OmitXmlDeclaration = true
        }))
        {
            serializer.WriteMetadata(xw, config);
        }

        // The string is read only after the using blocks end, because disposing the XmlWriter
        // flushes its buffered output into the StringBuilder.
        return Task.FromResult(sb.ToString());
    }
}
