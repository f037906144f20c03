/*
 * One result row from a restart, holding device, TEI, status, job UUID and optional detail codes.
 */
namespace ConfigurationJob.Application.Jobs.Commands;

public class ReturnInfo
{
    public required string DeviceName { get; set; }
    public required string TEI { get; set; }
    public required string Status { get; set; }
    public required string JobUUid { get; set; }
    public IEnumerable<string>? DetailCodes { get; set; }
}
