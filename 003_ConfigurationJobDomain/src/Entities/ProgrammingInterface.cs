/*
 * ANY is 0, the default value; retriggered jobs use SERIAL.
 */
namespace ConfigurationJob.Domain.Entities;

public enum ProgrammingInterface
{
    ANY,
    SERIAL,
    WIFI
}
