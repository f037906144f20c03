/*
 * Reads the integer Port setting and throws ConfigurationErrorsException when the key is absent,
 * instead of silently returning zero.
 */
using System.Configuration;

namespace ConfigurationJob.Infrastructure.ConfigurationHelper;

using Microsoft.Extensions.Configuration;

public static class ConfigurationHelper
{
    public static int GetPortFromConfiguration(this IConfiguration configuration)
    {
        return configuration.GetValue<int?>("Port") ?? 
               throw new ConfigurationErrorsException("No Port section in configuration file");
    }
}
