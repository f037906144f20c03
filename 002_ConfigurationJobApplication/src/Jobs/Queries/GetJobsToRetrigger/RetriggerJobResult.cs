/*
 * A flat view of one job for retrigger listings: job UUID, execution time and proxy, radio name
 * and TEI, family, serial number, folder path, and whether the job can be retriggered.
 */
namespace ConfigurationJob.Application.Jobs.Queries.GetJobsToRetrigger;

public class RetriggerJobResult
{
    public string Uuid { get; set; }
    public DateTime? ExecutedAt { get; set; }
    public string? ExecuteJobProxyName { get; set; }
    public string RadioName { get; set; }
    public string RadioTei { get; set; }
    public string FamilyTypeName { get; set; }
    public string SerialNumber { get; set; }
    public string FolderFullPath { get; set; }

    public bool IsJobRetriggerable { get; set; }
}
