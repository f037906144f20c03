/*
 * Declares five of JobQueryFilter's nullable flags as HotChocolate GraphQL Boolean input fields.
 * JobQueryFilter.GetExpressions skips a flag left null, while true or false keeps only the jobs
 * whose condition equals that value.
 */
using HotChocolate;
using HotChocolate.Types;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.CustomFilters;

public class IsJobRetriggerableFilterInputType : InputObjectType<JobQueryFilter>
{
    protected override void Configure(IInputObjectTypeDescriptor<JobQueryFilter> descriptor)
    {
        descriptor.Field(f => f.IsErrorCodeSupported)
            .Type<BooleanType>();
        descriptor.Field(f => f.IsLastJob)
            .Type<BooleanType>();
        descriptor.Field(f => f.IsNotOtapJob)
            .Type<BooleanType>();
        descriptor.Field(f => f.IsRadioNotCodeplugModified)
            .Type<BooleanType>();
        descriptor.Field(f => f.IsNotAlusLocked)
            .Type<BooleanType>();
    }
}
