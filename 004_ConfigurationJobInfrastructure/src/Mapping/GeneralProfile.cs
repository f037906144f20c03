/*
 * Defines the AutoMapper conversions between the persistence types under DAO and the domain
 * entities, in both directions. Device, Itmmodeltype, Agency, JobInfo, Returncodeinfo, Task and
 * Taskinfo rows are read into Radio, ItmModelType, Folder, Job, JobResult, Task and TaskInfo, and
 * a Device row also feeds the nested Configuration. Nested members reuse the other maps in this
 * profile, so a Job read pulls in its device, configuration, result, tasks and task infos through
 * one call. The write maps cover Radio, Job, Task, TaskInfo and JobResult, and they flatten
 * navigation objects to key values.
 */
using AutoMapper;

namespace ConfigurationJob.Infrastructure.Mapping;

/// <summary>
/// The maps take effect only once this profile is added to a mapper configuration. Members not
/// named in a map are still filled by AutoMapper's same-name convention.
/// </summary>
public sealed class GeneralProfile : Profile
{
    public GeneralProfile()
    {
        // Read map for a device row. Configuration is built from the same Device row through the
        // Device-to-Configuration map below. Folder, FamilyType and Configuration are filled by
        // the Agency, Itmmodeltype and Device maps. CodeplugModified becomes a bool that is true
        // only when the stored value equals 1, so 0 or 2 both read as false.
        CreateMap<DAO.Device,Domain.Entities.Radio>()
            .ForMember(d => d.Uuid, opt => opt.MapFrom(x => x.DeviceUuid ))
            .ForMember(d => d.Tei, opt => opt.MapFrom(x => x.DeviceId ))
            .ForMember(d => d.Name, opt => opt.MapFrom(x => x.DeviceName))
            .ForMember(d => d.SerialNumber, opt => opt.MapFrom(x => x.SerialNumber))
            .ForMember(d => d.Folder, opt => opt.MapFrom(x => x.Agency))
            .ForMember(d => d.Configuration, opt => opt.MapFrom(x => x ))
            .ForMember(d => d.RadioType, opt => opt.MapFrom(x => x.ExtModelType ))
            .ForMember(d => d.FamilyType, opt => opt.MapFrom(x => x.ItmModelType ))
            .ForMember(d => d.Notes, opt => opt.MapFrom(x => x.Notes))
            .ForMember(d => d.LastJobUuid, opt => opt.MapFrom(x => x.LastJobUuid ))
            .ForMember(d => d.AlusLockStatus, opt => opt.MapFrom(x => x.LockId))
            .ForMember(d => d.CodeplugModified, opt => opt.MapFrom(x => x.CodeplugModified == 1))
            .ForMember(d => d.DomainEvents, opt => opt.Ignore());
        
        // Lookup map for the ITM model type. Radio.FamilyType is filled through this map.
        CreateMap<DAO.Itmmodeltype,Domain.Entities.ItmModelType>()
            .ForMember(d => d.Uuid, opt => opt.MapFrom(x => x.ItmModelTypeId ))
            .ForMember(d => d.Name, opt => opt.MapFrom(x => x.ItmModelTypeName ))
            .ForMember(d => d.DomainEvents, opt => opt.Ignore());
        
        // Read map for an agency row. ParentAgency and InverseParentAgency go back through this
        // same map, so a loaded chain of parents and children comes out as a Folder tree.
        // SystemUuid lands in AgencyId, not Uuid.
        CreateMap<DAO.Agency, Domain.Entities.Folder>()
            .ForMember(d => d.Uuid, opt => opt.MapFrom(x => x.AgencyUuid ))
            .ForMember(d => d.AgencyId, opt => opt.MapFrom(x => x.SystemUuid ))
            .ForMember(d => d.ParentFolder, opt => opt.MapFrom(x => x.ParentAgency ))
            .ForMember(d => d.SubFolders, opt => opt.MapFrom(x => x.InverseParentAgency ))
            .ForMember(d => d.Name, opt => opt.MapFrom(x => x.AgencyName))
            .ForMember(d => d.DomainEvents, opt => opt.Ignore());
        
        // Read map for a job row. Device feeds both Radio and ConfigurationBefore, so the
        // configuration reflects the device row as loaded with the job. OtapJobUuid is guarded so
        // a job with no OtapJob gives null instead of failing.
        CreateMap<DAO.JobInfo,Domain.Entities.Job>()
            .ForMember(d => d.Uuid, opt => opt.MapFrom(x => x.JobUuid ))
            .ForMember(d => d.Radio, opt => opt.MapFrom(x => x.Device))
            .ForMember(d => d.Status, opt => opt.MapFrom(x => x.JobStatus))
            .ForMember(d => d.CreatedBy, opt => opt.MapFrom(x => x.UserName))
            .ForMember(d => d.ConfigurationBefore, opt => opt.MapFrom(x => x.Device))
            .ForMember(d => d.Result, opt => opt.MapFrom(x => x.ReturncodeInfo))
            .ForMember(d => d.Tasks, opt => opt.MapFrom(x => x.Tasks))
            .ForMember(d => d.ExecutedAt, opt => opt.MapFrom(x => x.ExecutedDate))
            .ForMember(d => d.CreatedAt, opt => opt.MapFrom(x => x.CreatedDate))
            .ForMember(d => d.OtapJobUuid, opt => opt.MapFrom(x => x.OtapJob != null ? x.OtapJob.Uuid : null))
            .ForMember(d => d.DomainEvents, opt => opt.Ignore());
        
            
        // Builds Configuration from the Device row, used both by Radio.Configuration and
        // Job.ConfigurationBefore. Its Uuid is the device's UUID, so a configuration and its radio
        // share one identifier. CodeplugModified is copied as stored here, unlike the bool
        // conversion in the Radio map.
        CreateMap<DAO.Device,Domain.Entities.Configuration>()
            .ForMember(d => d.CodePlugUuid, opt => opt.MapFrom(x => x.CpUuid))
            .ForMember(d => d.Uuid, opt => opt.MapFrom(x => x.DeviceUuid))
            .ForMember(d => d.SwVersion, opt => opt.MapFrom(x=> x.SwVersion))
            .ForMember(d => d.Unsynchronized, opt => opt.MapFrom(x => x.Unsynchronized))
            .ForMember(d => d.TemplateName, opt => opt.MapFrom(x => x.TemplateName))
            .ForMember(d => d.TemplateModified, opt => opt.MapFrom(x => x.TemplateModified))
            .ForMember(d => d.TemplateCodeplugVersion, opt => opt.MapFrom(x => x.TemplateCodeplugVersion))
            .ForMember(d => d.CodeplugModified, opt => opt.MapFrom(x => x.CodeplugModified))
            .ForMember(d => d.MsLoggingEnabled, opt => opt.MapFrom(x => x.MsLoggingEnabled))
            .ForMember(d => d.LockId, opt => opt.MapFrom(x => x.LockId))
            .ForMember(d => d.DomainEvents, opt => opt.Ignore());
        
        // Read map for a return code row. ExecuteJobProxyName is stored on the owning JobInfo, not
        // on this row, and is read through the JobInfo navigation.
        CreateMap<DAO.Returncodeinfo,Domain.Entities.JobResult>()
            .ForMember(d => d.Uuid, opt => opt.MapFrom(x => x.ReturncodeinfoUuid))
            .ForMember(d => d.ReturnSource, opt => opt.MapFrom(x => x.ReturnSource))
            .ForMember(d => d.ReturnCode, opt => opt.MapFrom(x => x.ReturnCode))
            .ForMember(d => d.ReturnCodeDate, opt => opt.MapFrom(x => x.ReturnCodeDate))
            .ForMember(d => d.ExecuteJobProxyName, opt => opt.MapFrom(x => x.JobInfo.ExecuteJobProxyName))
            .ForMember(d => d.DomainEvents, opt => opt.Ignore());
        
        
        // Task and TaskInfo collections are mapped element by element through the next map. Each
        // operation order is copied as stored and not re-sorted.
        CreateMap<DAO.Task, Domain.Entities.Task>()
            .ForMember(d => d.Uuid, opt => opt.MapFrom(x => x.TaskUuid))
            .ForMember(d => d.TaskInfos, opt => opt.MapFrom(x => x.TaskInfos))
            .ForMember(d => d.TaskOperationOrder, opt => opt.MapFrom(x => x.TaskOperationOrder))
            .ForMember(d => d.TaskActionType, opt => opt.MapFrom(x => x.TaskActionType))
            .ForMember(d => d.DomainEvents, opt => opt.Ignore());
        
        // Innermost read map, used for each entry of Task.TaskInfos.
        CreateMap<DAO.Taskinfo, Domain.Entities.TaskInfo>()
            .ForMember(d => d.Uuid, opt => opt.MapFrom(x => x.TaskinfoUuid))
            .ForMember(d => d.Value, opt => opt.MapFrom(x => x.Value))
            .ForMember(d => d.Parameter, opt => opt.MapFrom(x => x.Parameter))
            .ForMember(d => d.TaskInfoOperationOrder, opt => opt.MapFrom(x => x.TaskInfoOperationOrder))
            .ForMember(d => d.DomainEvents, opt => opt.Ignore());
        
        // Write map for a radio. Folder and FamilyType become the foreign keys AgencyUuid and
        // ItmModelTypeId, and either key is null when its object is absent. PhysicalId is ignored
        // and receives no value from the radio.
        CreateMap<Domain.Entities.Radio, DAO.Device>()
            .ForMember(d => d.DeviceUuid, opt => opt.MapFrom(x => x.Uuid))
            .ForMember(d => d.DeviceId, opt => opt.MapFrom(x => x.Tei))
            .ForMember(d => d.DeviceName, opt => opt.MapFrom(x => x.Name))
            .ForMember(d => d.PhysicalId, opt => opt.Ignore())
            .ForMember(d => d.AgencyUuid, opt => opt.MapFrom(x => x.Folder != null ? x.Folder.Uuid : null))
            .ForMember(d => d.SerialNumber, opt => opt.MapFrom(x => x.SerialNumber))
            .ForMember(d => d.ItmModelTypeId, opt => opt.MapFrom(x => x.FamilyType != null ? x.FamilyType.Uuid : null))
            .ForMember(d => d.ExtModelType, opt => opt.MapFrom(x => x.RadioType))
            .ForMember(d => d.DomainEvents, opt => opt.Ignore());
        
        // Write map for a job. Radio, Result and Tasks map through the Radio, JobResult and Task
        // write maps. ExecuteJobProxyName is taken from Result and placed on the JobInfo row,
        // matching where the read map finds it, and it is null when there is no result. InstanceId
        // and PerAgencyBackupId are ignored.
        CreateMap<Domain.Entities.Job, DAO.JobInfo>()
            .ForMember(d => d.JobUuid, opt => opt.MapFrom(x => x.Uuid))
            .ForMember(d => d.Device, opt => opt.MapFrom(x => x.Radio))
            .ForMember(d => d.JobStatus, opt => opt.MapFrom(x => x.Status))
            .ForMember(d => d.UserName, opt => opt.MapFrom(x => x.CreatedBy))
            .ForMember(d => d.ReturncodeInfo, opt => opt.MapFrom(x => x.Result))
            .ForMember(d => d.Tasks, opt => opt.MapFrom(x => x.Tasks))
            .ForMember(d => d.ExecutedDate, opt => opt.MapFrom(x => x.ExecutedAt))
            .ForMember(d => d.CreatedDate, opt => opt.MapFrom(x => x.CreatedAt))
            .ForMember(d => d.DomainEvents, opt => opt.Ignore())
            .ForMember(d => d.ExecuteJobProxyName, opt => opt.MapFrom(src => src.Result != null ? src.Result.ExecuteJobProxyName : null))
            .ForMember(d => d.InstanceId,  opt => opt.Ignore())
            .ForMember(d => d.PerAgencyBackupId, opt => opt.Ignore())
            .ForMember(d => d.NotificationMessage, opt => opt.MapFrom(src => src.NotificationMessage))
            .ForMember(d => d.ProgrammingInterface, opt => opt.MapFrom(src => src.ProgrammingInterface))
            .ForMember(d => d.UserDefersAllowed, opt => opt.MapFrom(src => src.UserDefersAllowed))
            .ForMember(d => d.Forced, opt => opt.MapFrom(src => src.Forced))
            .ForMember(d => d.IgnoreAutosync, opt => opt.MapFrom(src => src.IgnoreAutosync));
        
        // JobUuid is ignored, so this map does not set the task's job link.
        CreateMap<Domain.Entities.Task, DAO.Task>()
            .ForMember(d => d.TaskUuid, opt => opt.MapFrom(x => x.Uuid))
            .ForMember(d => d.JobUuid, opt => opt.Ignore())
            .ForMember(d => d.TaskActionType, opt => opt.MapFrom(x => x.TaskActionType))
            .ForMember(d => d.TaskOperationOrder, opt => opt.MapFrom(x => x.TaskOperationOrder))
            .ForMember(d => d.TaskInfos, opt => opt.MapFrom(x => x.TaskInfos));
        
        // Write map for a task info entry, applied to each element of a task's TaskInfos.
        CreateMap<Domain.Entities.TaskInfo, DAO.Taskinfo>()
            .ForMember(d => d.TaskInfoOperationOrder, opt => opt.MapFrom(x => x.TaskInfoOperationOrder ))
            .ForMember(d => d.TaskinfoUuid, opt => opt.MapFrom(x => x.Uuid))
            .ForMember(d => d.Parameter, opt => opt.MapFrom(x => x.Parameter ))
            .ForMember(d => d.Value, opt => opt.MapFrom(x => x.Value));
        
        // Reverse of the return code read map. ExecuteJobProxyName is not written here, because
        // the Job write map stores it on JobInfo.
        CreateMap<Domain.Entities.JobResult, DAO.Returncodeinfo>()
            .ForMember(d => d.ReturncodeinfoUuid, opt => opt.MapFrom(x => x.Uuid))
            .ForMember(d => d.ReturnSource, opt => opt.MapFrom(x => x.ReturnSource))
            .ForMember(d => d.ReturnCode, opt => opt.MapFrom(x => x.ReturnCode))
            .ForMember(d => d.ReturnCodeDate, opt => opt.MapFrom(x => x.ReturnCodeDate));
    }
}
