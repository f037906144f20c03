/*
 * Exception that carries validation failures as a map from each property name to its error
 * messages.
 */
using FluentValidation.Results;

namespace ConfigurationJob.Application.Common.Exceptions;

public class CustomValidationException : Exception
{
    public CustomValidationException() : base("One or more validation failures have occurred.")
    {
        Errors = new Dictionary<string, string[]>();
    }

    public CustomValidationException(IEnumerable<ValidationFailure> failures)
        : this()
    {
        // For example, two failures on User and one on JobUuidList give two keys, with User
        // holding both of its messages in their original order.
        Errors = failures
            .GroupBy(e => e.PropertyName, e => e.ErrorMessage)
            .ToDictionary(failureGroup => failureGroup.Key, failureGroup => failureGroup.ToArray());
    }

    public IDictionary<string, string[]> Errors { get; }
}
