// Stand-in for HotChocolate.Data, which no registry serves for HotChocolate 15 (see the README).
// Projection and filtering are plain pass-throughs: the resolver's IQueryable is returned as it
// is. UseServiceScope, gone from HotChocolate 15, hands on to UseResolverScope, which gives each
// field resolver its own DI scope.
using HotChocolate.Execution.Configuration;

namespace HotChocolate.Types
{
    public static class DataObjectFieldDescriptorExtensions
    {
        public static IObjectFieldDescriptor UseProjection(this IObjectFieldDescriptor descriptor) => descriptor;

        public static IObjectFieldDescriptor UseFiltering(this IObjectFieldDescriptor descriptor) => descriptor;

        public static IObjectFieldDescriptor IsProjected(this IObjectFieldDescriptor descriptor, bool isProjected = true) => descriptor;

        public static IObjectFieldDescriptor UseServiceScope(this IObjectFieldDescriptor descriptor) => descriptor.UseResolverScope();
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class DataRequestExecutorBuilderExtensions
    {
        public static IRequestExecutorBuilder AddProjections(this IRequestExecutorBuilder builder) => builder;

        public static IRequestExecutorBuilder AddFiltering(this IRequestExecutorBuilder builder) => builder;
    }
}
