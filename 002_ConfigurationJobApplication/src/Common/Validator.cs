/*
 * Abstract FluentValidation base for validators of commands whose result type is IResponse; it
 * adds no rules of its own.
 */
using ConfigurationJob.Application.Common.Commands;
using ConfigurationJob.Application.Common.Responses;
using FluentValidation;

namespace ConfigurationJob.Application.Common;

#pragma warning disable S2326

#pragma warning disable S3218

public abstract class Validator<T> : AbstractValidator<T>
    where T : ICommand<IResponse>
{
}
