/*
 * Exposes a radio's identity fields, its folder through FolderType and its family type through
 * FamilyTypeObjectType, which narrows ItmModelType to its Uuid and name.
 */
using ConfigurationJob.Domain.Entities;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;

public class RadioType : ObjectType<Radio>
{
    protected override void Configure(IObjectTypeDescriptor<Radio> descriptor)
    {
        descriptor.BindFieldsExplicitly();
        // Fields without an explicit Type take a schema type inferred from the property's CLR
        // type.
        descriptor.Field(x => x.Uuid);
        descriptor.Field(x => x.Name);
        descriptor.Field(x => x.SerialNumber);
        descriptor.Field(x => x.Tei);
        descriptor.Field(x => x.RadioType);
        descriptor.Field(x => x.Folder)
            .Type<FolderType>();
        descriptor.Field(x => x.FamilyType)
            .Type<FamilyTypeObjectType>();
    }
}

public class FamilyTypeObjectType : ObjectType<ItmModelType>
{
    protected override void Configure(IObjectTypeDescriptor<ItmModelType> descriptor)
    {
        descriptor.BindFieldsExplicitly();
        descriptor.Field(x => x.Uuid);
        descriptor.Field(x => x.Name);
    }
}
