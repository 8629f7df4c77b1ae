/*
 * Property attribute that holds a display name, an optional tooltip and a horizontal spacing; the
 * two-argument constructor uses spacing 0.
 */
using UnityEngine;

namespace I2
{
	public class RenameAttribute : PropertyAttribute
	{
		public readonly string Name;
		public readonly string Tooltip;
		public readonly int HorizSpace; // add horizontal spacing if >0

		public RenameAttribute(int hspace, string name, string tooltip = null)
		{
			Name = name;
			Tooltip = tooltip;
			HorizSpace = hspace;
		}

		public RenameAttribute(string name, string tooltip = null) : this(hspace : 0, name : name, tooltip : tooltip)
		{
		}
	}
}
