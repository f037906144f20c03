/*
 * Job states with explicit codes. No member is 0, so an unset Job.Status matches no name. Codes
 * skip values such as 10, 12 and 22, so a range check or a cast from a stored integer can yield
 * unnamed values.
 */
namespace ConfigurationJob.Domain.Enums;
public enum JobStatus
{
    JOB_STATUS_PENDING = 1,
    JOB_STATUS_RUNNING = 2,
    JOB_STATUS_PERFORMED = 3,
    JOB_STATUS_PARTIAL = 4,
    JOB_STATUS_FAILED = 5,
    JOB_STATUS_REPLACED = 6,
    JOB_STATUS_WAITING = 7,
    JOB_STATUS_EXPIRED = 8,
    JOB_STATUS_CANCELED = 9,
    JOB_STATUS_RELEASED = 11,
    JOB_STATUS_TERMINATED = 20,
    JOB_STATUS_PENDING_LICENSE = 21,
    JOB_STATUS_OTAP_JP_ASSIGNED = 23,
    JOB_STATUS_OTAP_JP_PENDING = 25,
    JOB_STATUS_OTAP_DEVICE_PENDING = 26,
    JOB_STATUS_OTAP_DEVICE_DOWNLOADED = 27,
    JOB_STATUS_OTAP_DEVICE_SCHEDULED = 28,
    JOB_STATUS_ETHERNET_DEVICE_PENDING = 29,
    JOB_STATUS_ETHERNET_DEVICE_DOWNLOADED = 30,
    JOB_STATUS_ETHERNET_DEVICE_SCHEDULED = 31,
    JOB_STATUS_FAILED_TO_INITIALIZE = 32,
}
