namespace ConfigurationJob.Application.Common.Responses;

/// <summary>
/// Marks a command result sent back to the caller.
/// </summary>
public interface IResponse
{
}
