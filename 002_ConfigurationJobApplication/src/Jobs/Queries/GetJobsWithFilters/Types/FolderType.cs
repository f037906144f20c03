/*
 * Exposes a folder's name and Uuid, plus a computed fullPath that asks the folder repository for
 * the path by the folder's Uuid.
 */
using ConfigurationJob.Domain.Entities;
using HotChocolate.Resolvers;

namespace ConfigurationJob.Application.Jobs.Queries.GetJobsWithFilters.Types;

public class FolderType : ObjectType<Folder> 
{
    protected override void Configure(IObjectTypeDescriptor<Folder> descriptor)
    {
        descriptor.BindFieldsExplicitly();
        descriptor.Field(x => x.Name);
        // Projected even when the client does not ask for it, so the fullPath resolver can read it
        // from the parent.
        descriptor.Field(x => x.Uuid).IsProjected();

        descriptor.Field("fullPath")
            .UseServiceScope()
            .Type<StringType>()
            .Resolve(ResolveFolderPath);
    }

    private async Task<object> ResolveFolderPath(IResolverContext context)
    {
        var folder = context.Parent<Folder>();

        // Without a Uuid there is nothing to look up, so an error object is returned in place of a
        // path.
        if (folder?.Uuid == null)
        {
            return ErrorBuilder.New()
                .SetMessage("Folder or Folder Uuid cannot be null")
                .SetCode("NULL_REFERENCE")
                .SetExtension("details", "Cannot find folder of the radio.")
                .Build();
        }

        return await context.Service<IFolderRepositoryAsync>()
            .GetFolderPath(folder.Uuid, context.RequestAborted);
    }
}
