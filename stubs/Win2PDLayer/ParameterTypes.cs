// Stand-in for the native parameter structs of the PD-ALI gateway client (see Module.cs). Every kind
// starts with its type and keeps its value at offset 8, where Evberen.Com.PDALI writes it.
using System;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// The native parameter type codes; Evberen.Com.ParameterType keeps the same numbering.
/// </summary>
public static class EvbeRenParameterTypes
{
	public const int EvberenPT_VOID = 0;
	public const int EvberenPT_BOOL = 1;
	public const int EvberenPT_SINT = 2;
	public const int EvberenPT_INT = 3;
	public const int EvberenPT_DINT = 4;
	public const int EvberenPT_BYTE = 5;
	public const int EvberenPT_WORD = 6;
	public const int EvberenPT_DWORD = 7;
	public const int EvberenPT_REAL = 8;
	public const int EvberenPT_LREAL = 9;
	public const int EvberenPT_STRING = 10;
	public const int EvberenPT_TIME = 11;
	public const int EvberenPT_SUBRANGE = 12;
	public const int EvberenPT_SUBRANGE_REAL = 13;
	public const int EvberenPT_SUBRANGE_LREAL = 14;
	public const int EvberenPT_ENUM = 15;
	public const int EvberenPT_USINT = 16;
	public const int EvberenPT_UINT = 17;
	public const int EvberenPT_UDINT = 18;
	public const int EvberenPT_DEVICETABLE = 19;
}

/// <summary>
/// The common part of every parameter kind, with the methods that depend on the kind.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 32)]
public unsafe struct Parameter
{
	private static readonly string[] TypeNames = { "VOID", "BOOL", "SINT", "INT", "DINT", "BYTE", "WORD", "DWORD", "REAL", "LREAL", "STRING", "TIME", "SUBRANGE", "SUBRANGE_REAL", "SUBRANGE_LREAL", "ENUM", "USINT", "UINT", "UDINT", "DEVICETABLE" };
	private static readonly int[] TypeSizes = { 0, 1, 1, 2, 4, 1, 2, 4, 4, 8, 0, 4, 4, 4, 8, 4, 1, 2, 4, 4 };
	[FieldOffset(0)] public int type;
	[FieldOffset(8)] public int sdw;

	public uint GetSize()
	{
		return type == EvbeRenParameterTypes.EvberenPT_STRING ? (uint)(GetValueText().Length + 1) : (uint)TypeSizes[type];
	}

	public string GetTypeText()
	{
		return TypeNames[type];
	}

	public string GetValueText()
	{
		fixed (Parameter* self = &this)
		{
			ParameterSimple* ps = (ParameterSimple*)self;
			switch (type)
			{
				case EvbeRenParameterTypes.EvberenPT_STRING:
					return Module.CopyUmmanagedToManagedString(ps->psz) ?? "";
				case EvbeRenParameterTypes.EvberenPT_REAL:
				case EvbeRenParameterTypes.EvberenPT_SUBRANGE_REAL:
					return ps->r.ToString(CultureInfo.InvariantCulture);
				case EvbeRenParameterTypes.EvberenPT_LREAL:
				case EvbeRenParameterTypes.EvberenPT_SUBRANGE_LREAL:
					return ps->lr.ToString(CultureInfo.InvariantCulture);
				case EvbeRenParameterTypes.EvberenPT_ENUM:
					EnumVal* val = ((ParameterEnum*)self)->GetValueByVal(sdw);
					return val != null ? Module.CopyUmmanagedToManagedString(val->psz) : sdw.ToString();
				case EvbeRenParameterTypes.EvberenPT_SINT:
					return ps->sb.ToString();
				case EvbeRenParameterTypes.EvberenPT_INT:
					return ps->sw.ToString();
				case EvbeRenParameterTypes.EvberenPT_BOOL:
				case EvbeRenParameterTypes.EvberenPT_BYTE:
				case EvbeRenParameterTypes.EvberenPT_USINT:
					return ps->usb.ToString();
				case EvbeRenParameterTypes.EvberenPT_WORD:
				case EvbeRenParameterTypes.EvberenPT_UINT:
					return ps->usw.ToString();
				case EvbeRenParameterTypes.EvberenPT_DWORD:
				case EvbeRenParameterTypes.EvberenPT_UDINT:
				case EvbeRenParameterTypes.EvberenPT_TIME:
					return ps->usdw.ToString();
				default:
					return sdw.ToString();
			}
		}
	}

	/// <summary>
	/// Steps the value; an enum steps through its values, a subrange stays within its bounds.
	/// </summary>
	public void Inc(int steps)
	{
		fixed (Parameter* self = &this)
		{
			ParameterSimple* ps = (ParameterSimple*)self;
			switch (type)
			{
				case EvbeRenParameterTypes.EvberenPT_REAL:
				case EvbeRenParameterTypes.EvberenPT_SUBRANGE_REAL:
					ParameterSubRangeReal* pr = (ParameterSubRangeReal*)self;
					pr->r += steps;
					if (type == EvbeRenParameterTypes.EvberenPT_SUBRANGE_REAL)
						pr->r = Math.Max(pr->lower, Math.Min(pr->upper, pr->r));
					break;
				case EvbeRenParameterTypes.EvberenPT_LREAL:
				case EvbeRenParameterTypes.EvberenPT_SUBRANGE_LREAL:
					ParameterSubRangeLReal* pl = (ParameterSubRangeLReal*)self;
					pl->lr += steps;
					if (type == EvbeRenParameterTypes.EvberenPT_SUBRANGE_LREAL)
						pl->lr = Math.Max(pl->lower, Math.Min(pl->upper, pl->lr));
					break;
				case EvbeRenParameterTypes.EvberenPT_ENUM:
					ParameterEnum* pe = (ParameterEnum*)self;
					if (pe->count > 0)
						sdw = pe->GetValue((uint)Math.Max(0, Math.Min(pe->count - 1, (int)pe->Find(sdw) + steps)))->value;
					break;
				case EvbeRenParameterTypes.EvberenPT_SUBRANGE:
					ParameterSubRange* ps2 = (ParameterSubRange*)self;
					sdw = Math.Max(ps2->lower, Math.Min(ps2->upper, sdw + steps));
					break;
				default:
					sdw += steps;
					break;
			}
		}
	}

	/// <summary>
	/// Subranges go to their lower bound, enums to their first value; other kinds stay.
	/// </summary>
	public void First()
	{
		if (type >= EvbeRenParameterTypes.EvberenPT_SUBRANGE && type <= EvbeRenParameterTypes.EvberenPT_ENUM)
			Inc(int.MinValue / 2);
	}

	public void Last()
	{
		if (type >= EvbeRenParameterTypes.EvberenPT_SUBRANGE && type <= EvbeRenParameterTypes.EvberenPT_ENUM)
			Inc(int.MaxValue / 2);
	}
}

[StructLayout(LayoutKind.Explicit, Size = 32)]
public unsafe struct ParameterSimple
{
	[FieldOffset(0)] public int type;
	[FieldOffset(8)] public sbyte b;
	[FieldOffset(8)] public sbyte sb;
	[FieldOffset(8)] public byte usb;
	[FieldOffset(8)] public short sw;
	[FieldOffset(8)] public ushort usw;
	[FieldOffset(8)] public int sdw;
	[FieldOffset(8)] public uint usdw;
	[FieldOffset(8)] public float r;
	[FieldOffset(8)] public double lr;
	[FieldOffset(16)] public sbyte* psz;

	public static ParameterSimple* Create(int type)
	{
		ParameterSimple* ps = (ParameterSimple*)Module.@new((uint)sizeof(ParameterSimple));
		ps->type = type;
		return ps;
	}
}

[StructLayout(LayoutKind.Explicit, Size = 32)]
public struct ParameterSubRange
{
	[FieldOffset(0)] public int type;
	[FieldOffset(8)] public int sdw;
	[FieldOffset(16)] public int lower;
	[FieldOffset(20)] public int upper;

	public int GetLower()
	{
		return lower;
	}

	public int GetUpper()
	{
		return upper;
	}

	public void Set(int l, int u)
	{
		lower = l;
		upper = u;
	}
}

[StructLayout(LayoutKind.Explicit, Size = 32)]
public struct ParameterSubRangeReal
{
	[FieldOffset(0)] public int type;
	[FieldOffset(8)] public float r;
	[FieldOffset(16)] public float lower;
	[FieldOffset(20)] public float upper;

	public float GetLower()
	{
		return lower;
	}

	public float GetUpper()
	{
		return upper;
	}

	public void Set(float l, float u)
	{
		lower = l;
		upper = u;
	}
}

[StructLayout(LayoutKind.Explicit, Size = 32)]
public struct ParameterSubRangeLReal
{
	[FieldOffset(0)] public int type;
	[FieldOffset(8)] public double lr;
	[FieldOffset(16)] public double lower;
	[FieldOffset(24)] public double upper;

	public double GetLower()
	{
		return lower;
	}

	public double GetUpper()
	{
		return upper;
	}

	public void Set(double l, double u)
	{
		lower = l;
		upper = u;
	}
}

[StructLayout(LayoutKind.Explicit, Size = 32)]
public struct ParameterDeviceTable
{
	[FieldOffset(0)] public int type;
	[FieldOffset(8)] public int sdw;
}

/// <summary>
/// One value of an enum parameter with its text.
/// </summary>
public unsafe struct EnumVal
{
	public int value;
	public sbyte* psz;

	public int GetValue()
	{
		return value;
	}

	public sbyte* GetString()
	{
		return psz;
	}

	public void Set(int l, sbyte* s)
	{
		value = l;
		DeviceDescription.Replace(ref psz, s);
	}
}

/// <summary>
/// An enum parameter: the current value at offset 8 and the list of its values.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public unsafe struct ParameterEnum
{
	public const int Capacity = 32;
	public const uint NotFound = 0xFFFFFFFF;
	[FieldOffset(0)] public int type;
	[FieldOffset(8)] public int sdw;
	[FieldOffset(12)] public int count;
	[FieldOffset(16)] public fixed long values[Capacity];

	/// <summary>
	/// An enum with the given texts as the values 0, 1, 2...
	/// </summary>
	public static ParameterEnum* Create(int value, params string[] texts)
	{
		ParameterEnum* pe = (ParameterEnum*)Module.@new((uint)sizeof(ParameterEnum));
		pe->type = EvbeRenParameterTypes.EvberenPT_ENUM;
		pe->sdw = value;
		for (int i = 0; i < texts.Length; i++)
			pe->Add(i, texts[i]);
		return pe;
	}

	public uint Add(int value, string text)
	{
		sbyte* psz = Module.NewString(text);
		uint index = AddValue(value, psz);
		Module.delete(psz);
		return index;
	}

	public uint GetCount()
	{
		return (uint)count;
	}

	public uint Find(sbyte* psz)
	{
		for (int i = 0; i < count; i++)
			if (DeviceTable.Matches(psz, ((EnumVal*)values[i])->psz))
				return (uint)i;
		return NotFound;
	}

	public uint Find(int l)
	{
		for (int i = 0; i < count; i++)
			if (((EnumVal*)values[i])->value == l)
				return (uint)i;
		return NotFound;
	}

	public uint AddValue(int l, sbyte* psz)
	{
		EnumVal* val = (EnumVal*)Module.@new((uint)sizeof(EnumVal));
		val->Set(l, psz);
		values[count] = (long)val;
		return (uint)count++;
	}

	public EnumVal* GetValue(uint index)
	{
		return index < count ? (EnumVal*)values[index] : null;
	}

	public EnumVal* GetValueByVal(int l)
	{
		return GetValue(Find(l));
	}
}
