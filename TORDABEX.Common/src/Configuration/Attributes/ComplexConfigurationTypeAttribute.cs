/*
 * Empty marker attribute placed on nested configuration properties, e.g.
 * RemoteItem.CommandsConfiguration.
 */
using System;

namespace TORDABEX.Common.Configuration.Attributes
{
	public class ComplexConfigurationTypeAttribute : Attribute
	{ }
}
