/*
 * Describes one list column: either a controller value addressed by field index, or a user-defined
 * column with a separate name and title.
 */
using System;

namespace Evberen.Netmanage.Core.List
{
	public class ListColumn
	{
		public enum Type
		{
			ControllerValue,
			UserDefined
		}

		public string Name = "";
		public string Title = "";
		/// <summary>
		/// -1 means no field index; user-defined columns keep this.
		/// </summary>
		public int FieldIndex = -1;
		public Type ColumnType = Type.ControllerValue;
		public int Width = 100;
		
		public ListColumn()
		{
		}

		public ListColumn(string title, int fieldIndex)
		{
			this.Name = title;
			this.Title = title;
			this.FieldIndex = fieldIndex;
		}

		public ListColumn(string name, string title)
		{
			this.Name = name;
			this.Title = title;
			this.ColumnType = Type.UserDefined;
		}
	}
}
