/*
 * Registers the infrastructure layer with the container: the EF Core context under its
 * ApplicationDbContext base type, change-tracking and domain-event helpers, a unit of work, the
 * job and folder repositories, and AutoMapper profiles found in this assembly.
 */
using ConfigurationJob.Application.Common.Commands;
using ConfigurationJob.Application.Jobs;
using ConfigurationJob.Infrastructure.Common;
using ConfigurationJob.Infrastructure.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;

namespace ConfigurationJob.Infrastructure;
public static class DependencyInjection
{
    public static IServiceCollection AddInfrastructureServices(this IServiceCollection services)
    {
        //Db context
        services.AddDbContext<ApplicationDbContext, DmsContext>();
        //services
        services.AddTransient<IChangeTrackerFacade, ChangeTrackerFacade>();
        services.AddTransient<IDomainEventsDispatcher, DomainEventsDispatcher>();
        // Scoped, so every resolution within one scope gets the same unit of work.
        services.AddScoped<IUnitOfWork, UnitOfWork>();

        services.AddTransient<IJobRepositoryAsync, JobRepositoryAsync>();
        services.AddTransient<IFolderRepositoryAsync, FolderRepositoryAsync>();
        //automapper
        _ = services.AddAutoMapper(Assembly.GetExecutingAssembly());

        return services;
    }
}
