/*
 * Maps the PostgreSQL schema for agencies, devices, model types, jobs, return codes, systems,
 * tasks and OTAP jobs through EF Core. The context connects itself from configuration only when no
 * provider was supplied by the caller, then declares keys, constraint names, column defaults and
 * relationships in OnModelCreating. String keys of jobs, tasks and task infos are filled on insert
 * by the nested IDGenerator with dash-free GUID text, so callers can leave them unset.
 */
using ConfigurationJob.Domain.Enums;
using ConfigurationJob.Infrastructure.Common;
using ConfigurationJob.Infrastructure.DAO;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Task = ConfigurationJob.Infrastructure.DAO.Task;

namespace ConfigurationJob.Infrastructure;
public class DmsContext : ApplicationDbContext
{
    /// <summary>
    /// Read only in OnConfiguring, to get the connection string and command timeout.
    /// </summary>
    private readonly IConfiguration Configuration;
    public DmsContext(
        DbContextOptions<DmsContext> options,
        IConfiguration configuration,
        IWebHostEnvironment environment)
        : base(options, environment)
    {
        Configuration = configuration;
    }

    public virtual DbSet<Agency> Agencies { get; set; }
    public virtual DbSet<Device> Devices { get; set; }
    public virtual DbSet<Itmmodeltype> Itmmodeltypes { get; set; }
    public virtual DbSet<JobInfo> Jobinfos { get; set; }
    public virtual DbSet<Returncodeinfo> Returncodeinfos { get; set; }
    public virtual DbSet<SystemEntity> Systems { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Skipped when options already chose a provider. If "Database:CommandTimeout" is absent,
        // GetValue<int> returns 0, and the connection string comes from
        // "ConnectionStrings:DefaultConnection".
        if (!optionsBuilder.IsConfigured)
        {
            var commandTimeout = Configuration.GetValue<int>("Database:CommandTimeout");
            var dbConnection = Configuration.GetConnectionString("DefaultConnection");

            optionsBuilder.UseNpgsql(dbConnection,
                options => options.CommandTimeout(commandTimeout));
        }
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.UseCollation("English_United States.1252");
        modelBuilder.Entity<Agency>(entity =>
        {
            entity.HasKey(e => e.AgencyUuid).HasName("agency_pkey");

            // The database fills Id from agency_id_seq when the insert leaves it out.
            entity.Property(e => e.Id).HasDefaultValueSql("nextval('agency_id_seq'::regclass)");
            entity.Property(e => e.SystemUuid).HasDefaultValueSql("'2'::character varying");

            // Self-reference: an agency may have a parent, and deleting the parent cascades to its
            // child agencies.
            entity.HasOne(d => d.ParentAgency).WithMany(p => p.InverseParentAgency)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("valid_parentagency_uuid");
        });

        modelBuilder.Entity<Device>(entity =>
        {
            entity.HasKey(e => e.DeviceUuid).HasName("device_pkey");
            entity.Property(e => e.CodeplugModified).HasDefaultValue(0);
            entity.Property(e => e.LockId).HasDefaultValue(0);
            entity.Property(e => e.TemplateModified).HasDefaultValue(0);
            entity.Property(e => e.TemplateRadioFlag).HasDefaultValue(0);
            entity.Property(e => e.Unsynchronized).HasDefaultValue(false);


            // Deleting an agency cascades to its devices.
            entity.HasOne(d => d.Agency).WithMany(p => p.Devices)
                .OnDelete(DeleteBehavior.Cascade)
                .HasConstraintName("fkey_agency_uuid");

            // ClientSetNull: when a model type is deleted, EF nulls the foreign key on tracked
            // devices but sets no delete rule in the database.
            entity.HasOne(d => d.ItmModelType).WithMany(p => p.Devices)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("valid_itm_model_type_id__device");
        });

        modelBuilder.Entity<Itmmodeltype>(entity =>
        {
            entity.HasKey(e => e.ItmModelTypeId).HasName("itmmodeltype_pkey");

            // Both name columns default to 'NotUsed' in the database when not supplied.
            entity.Property(e => e.ItmModelTypeNameInCps).HasDefaultValueSql("'NotUsed'::character varying");
            entity.Property(e => e.ItmModelTypeNameOnGui).HasDefaultValueSql("'NotUsed'::character varying");
        });

        modelBuilder.Entity<JobInfo>(entity =>
        {
            entity.HasKey(e => e.JobUuid).HasName("jobinfo_pkey");

            entity.Property(e => e.Forced).HasDefaultValue(false);
            // InstanceId is numbered by the jobinfo_instance_id_seq sequence in the database.
            entity.Property(e => e.InstanceId).HasDefaultValueSql("nextval('jobinfo_instance_id_seq'::regclass)");
            entity.Property(e => e.ProgrammingInterface).HasDefaultValue(1);
            entity.Property(e => e.ReturncodeinfoUuid).HasDefaultValueSql(null);
            // Stored default of -1 for deferrals; the job's own value, 0 included, is always written.
            entity.Property(e => e.UserDefersAllowed).HasDefaultValueSql("'-1'::integer").ValueGeneratedNever();

            // The status enum is stored as its integer value.
            entity.Property(e => e.JobStatus).HasConversion<int>();
            // Generated on add only while JobUuid is still null, so a key set by the caller is
            // kept.
            entity.Property(e => e.JobUuid).ValueGeneratedOnAdd().HasValueGenerator<IDGenerator>();

            // One-to-one link between a job and its return code record.
            entity.HasOne(d => d.ReturncodeInfo).WithOne(p => p.JobInfo)
                .HasConstraintName("jobinfo_returncodeinfo_returncodeinfo_uuid_fkey");
        });

        modelBuilder.Entity<Task>(entity =>
        {
            entity.HasKey(e => e.TaskUuid).HasName("task_pkey");
            // Task and Taskinfo keys get the same generated text as job keys.
            entity.Property(e => e.TaskUuid).ValueGeneratedOnAdd().HasValueGenerator<IDGenerator>();
        });

        modelBuilder.Entity<Taskinfo>(entity =>
        {
            entity.HasKey(e => e.TaskinfoUuid).HasName("taskinfo_pkey");
            entity.Property(e => e.TaskinfoUuid).ValueGeneratedOnAdd().HasValueGenerator<IDGenerator>();
        });

        modelBuilder.Entity<Returncodeinfo>(entity =>
        {
            entity.HasKey(e => e.ReturncodeinfoUuid).HasName("returncodeinfo_pkey");

            entity.Property(e => e.ReturncodeinfoUuid).HasComment("Unique ID of the recode");
            // The return code enum is stored as an integer.
            entity.Property(e => e.ReturnCode).HasComment("The return code")
                .HasConversion<int>();
            entity.Property(e => e.ReturnCodeDate).HasComment("Server time stamp");
            entity.Property(e => e.ReturnSource).HasComment("What is the soruce: server, proxy, radio, etc");
        });

        modelBuilder.Entity<SystemEntity>(entity =>
        {
            entity.HasKey(e => e.SystemUuid).HasName("system_pkey");

            entity.Property(e => e.Id).HasDefaultValueSql("nextval('system_id_seq'::regclass)");
            entity.Property(e => e.SystemStatus).HasDefaultValue(0);

            // A system belongs to an extended agency, and one agency can have many systems.
            entity.HasOne(d => d.ExtendedAgency).WithMany(p => p.Systems)
                .HasConstraintName("extended_agency_uuid_fk");
        });

        modelBuilder.HasSequence("jobinfo_instance_id_seq", "dms");

        modelBuilder.Entity<OtapJob>(entity =>
        {
            entity.HasKey(e => e.Uuid).HasName("otap_job_pkey");

            // Each OTAP job links one-to-one to its job info row.
            entity.HasOne(d => d.JobInfo).WithOne(p => p.OtapJob)
                .HasConstraintName("fk_otap_job_jobinfo_uuid");
        });

        modelBuilder.HasSequence("jobinfo_instance_id_seq", "dms");
    }

    /// <summary>
    /// Produces permanent string keys for the entities that register it.
    /// </summary>
    public class IDGenerator : Microsoft.EntityFrameworkCore.ValueGeneration.ValueGenerator<string>
    {
        /// <summary>
        /// False, so EF sends the generated value to the database instead of replacing it after the
        /// insert.
        /// </summary>
        public override bool GeneratesTemporaryValues => false;
        public override string Next(Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry entry)
        {
            // Guid.ToString() gives 36 characters in groups joined by four dashes; removing the
            // dashes leaves 32 lowercase hex digits.
            return new string([.. Guid.NewGuid().ToString().Replace("-", string.Empty)]);
        }
    }
}
