/*
 * Marker attribute derived from ComplexConfigurationTypeAttribute, so lookups by that base type
 * also find it.
 */
namespace TORDABEX.Common.Configuration.Attributes
{
	public class ListComplexConfigurationTypeAttribute : ComplexConfigurationTypeAttribute
	{ }
}
