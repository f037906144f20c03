/*
 * Exposes a configuration in the schema with only its software version, as a nullable string.
 */
using ConfigurationJob.Domain.Entities;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;

public class ConfigurationType : ObjectType<Configuration>
{
    protected override void Configure(IObjectTypeDescriptor<Configuration> descriptor)
    {
        descriptor.BindFieldsExplicitly();
        descriptor.Field(x => x.SwVersion)
            .Type<StringType>();
    }
}
