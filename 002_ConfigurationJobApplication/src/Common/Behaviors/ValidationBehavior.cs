/*
 * Runs every registered FluentValidation validator for the request before the later stages. If any
 * validator reports a failure, it stops the request with a CustomValidationException holding all
 * the collected failures.
 */
using ConfigurationJob.Application.Common.Exceptions;
using FluentValidation;
using MediatR;

namespace ConfigurationJob.Application.Common.Behaviors
{
    public class ValidationBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    {
        private readonly IEnumerable<IValidator<TRequest>> _validators;

        public ValidationBehavior(IEnumerable<IValidator<TRequest>> validators)
        {
            _validators = validators;
        }

        public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
        {
            // With no validators registered, the request goes straight to the next stage.
            if (_validators.Any())
            {
                var context = new ValidationContext<TRequest>(request);

                // The validators run concurrently and share one validation context.
                var validationResults = await Task.WhenAll(_validators.Select(v => v.ValidateAsync(context, cancellationToken)));

                var failures = validationResults.Where(r => r.Errors.Count != 0).SelectMany(r => r.Errors).ToList();

                // Throwing here means the handler never runs for an invalid request.
                if (failures.Count != 0)
                    throw new CustomValidationException(failures);
            }

            return await next();
        }
    }
}
