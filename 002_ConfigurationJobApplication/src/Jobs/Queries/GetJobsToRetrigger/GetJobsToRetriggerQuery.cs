/*
 * Asks for jobs that can be retriggered, optionally narrowed to the folders in InFolders.
 */
using ConfigurationJob.Application.Common.Queries;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsToRetrigger
{
    public class GetJobsToRetriggerQuery : IQuery<List<RetriggerJobResult>>
    {
        public IEnumerable<string>? InFolders { get; set; }
    }
}
