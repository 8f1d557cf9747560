/*
 * Holds one visibility flag, set once in the constructor; entities pair it with ReadOnly.
 */
using System;

namespace TORDABEX.Common.Configuration.Attributes
{
	public class VisibleAttribute : Attribute
	{
		public bool Visible { get; private set; }

		public VisibleAttribute(bool visible)
		{
			Visible = visible;
		}
	}
}
