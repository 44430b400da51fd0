/*
 * Finds the position of a sub-item within a list item by comparing each entry with ==. Returns -1
 * when either argument is null or no entry matches.
 */
using GlacialComponents.Controls;

namespace Evberen.Netmanage.Core.Helper
{
	public sealed class ListHelper
	{
		private ListHelper()
		{
		}

		public static int GetGLSubItemIndex(GlacialComponents.Controls.GLItem item, GlacialComponents.Controls.GLSubItem subItem)
		{
			if (item == null || subItem == null)
			{
				return -1;
			}

			for (int i = 0; i < item.SubItems.Count; i++)
			{
				if (item.SubItems[i] == subItem)
				{
					return i;
				}
			}

			return -1;
		}
	}
}
