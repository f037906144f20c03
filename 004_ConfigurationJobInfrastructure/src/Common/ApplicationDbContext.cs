/*
 * Base EF Core context for the infrastructure layer. It keeps the hosting environment so that
 * OnConfiguring can turn on extra diagnostics only when the app runs in Development.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;

namespace ConfigurationJob.Infrastructure.Common;

public abstract class ApplicationDbContext : DbContext
{
    private readonly IWebHostEnvironment _environment;

    protected ApplicationDbContext(DbContextOptions options, IWebHostEnvironment environment) : base(options)
    {
        _environment = environment;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Sensitive data logging writes parameter values into logs, so it stays limited to
        // Development.
        if (_environment.IsDevelopment())
        {
            optionsBuilder.EnableDetailedErrors();
            optionsBuilder.EnableSensitiveDataLogging();
        }

        base.OnConfiguring(optionsBuilder);
    }
}
