/*
 * Marks whether an item refers to a radio, a template or a profile.
 */
namespace ConfigurationJob.Infrastructure.Enumerates;

public enum TemplateRadioFlag
{
    Radio,
    Template,
    Profile,
}
