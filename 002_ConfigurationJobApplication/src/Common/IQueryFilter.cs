using System.Linq.Expressions;

namespace ConfigurationJob.Application.Common;

/// <summary>
/// A filter given as predicates; every expression returned must hold for an item to be kept.
/// </summary>
public interface IQueryFilter<T>
{
    IEnumerable<Expression<Func<T, bool>>> GetExpressions();
}
