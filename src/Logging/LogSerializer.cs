/*
 * Turns log models into indented JSON, leaving out null properties and writing enum values by
 * name. The options are built once and shared by every call.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Cydetra.WsFederation.Logging;

internal static class LogSerializer
{
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        WriteIndented = true,
        Converters =
        {
            new JsonStringEnumConverter()
        }
    };

    public static string Serialize(object logObject)
    {
        return JsonSerializer.Serialize(logObject, JsonOptions);
    }
}
