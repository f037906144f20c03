/*
 * An exception that carries a broken IBusinessRule; ToString builds its text from the rule's full
 * type name and message.
 */
namespace ConfigurationJob.Domain.Common;
public class BusinessRuleValidationException : Exception
{
    public IBusinessRule BrokenRule { get; }

    public string Details { get; }

    public override string ToString()
    {
        return BrokenRule.GetType().FullName + ": " + BrokenRule.Message;
    }
}
