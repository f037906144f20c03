/*
 * A named model type that Radio references as its required FamilyType.
 */
using ConfigurationJob.Domain.Common;

namespace ConfigurationJob.Domain.Entities;

public class ItmModelType : BaseEntity
{
    public required string Name { get; init; }
}
