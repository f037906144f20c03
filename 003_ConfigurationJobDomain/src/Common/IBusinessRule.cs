/*
 * Contract for a business rule: a broken-state check plus its message.
 */
namespace ConfigurationJob.Domain.Common;
public interface IBusinessRule
{
    bool IsBroken();

    string Message { get; }
}
