// Stand-in for the native device table structs of the PD-ALI gateway client (see Module.cs).
using System;

/// <summary>
/// A table of device descriptions; it holds the descriptions, it does not own them.
/// </summary>
public unsafe struct DeviceTable
{
	public const int Capacity = 32;
	public const uint NotFound = 0xFFFFFFFF;
	public int count;
	public fixed long items[Capacity];

	public uint Add(DeviceDescription* pdd)
	{
		items[count] = (long)pdd;
		return (uint)count++;
	}

	public void RemoveAt(uint index)
	{
		if (index >= count)
			return;
		for (int i = (int)index; i < count - 1; i++)
			items[i] = items[i + 1];
		count--;
	}

	public DeviceDescription* Get(uint index)
	{
		return index < count ? (DeviceDescription*)items[index] : null;
	}

	public uint IndexOf(DeviceDescription* pdd)
	{
		for (int i = 0; i < count; i++)
			if (items[i] == (long)pdd)
				return (uint)i;
		return NotFound;
	}

	/// <summary>
	/// The first device that matches every given (non-null) key.
	/// </summary>
	public uint Find(_GUID* guid, sbyte* name, sbyte* project, sbyte* instance)
	{
		for (int i = 0; i < count; i++)
		{
			DeviceDescription* pdd = (DeviceDescription*)items[i];
			if ((guid == null || (pdd->HasGUID() && pdd->guid.Data1 == guid->Data1 && pdd->guid.Data2 == guid->Data2 && pdd->guid.Data3 == guid->Data3 && pdd->guid.Data4 == guid->Data4))
				&& Matches(name, pdd->name) && Matches(project, pdd->projectName) && Matches(instance, pdd->instanceName))
				return (uint)i;
		}
		return NotFound;
	}

	internal static bool Matches(sbyte* key, sbyte* value)
	{
		return key == null || string.Equals(new string(key), Module.CopyUmmanagedToManagedString(value), StringComparison.OrdinalIgnoreCase);
	}
}

/// <summary>
/// One device driver of the gateway with its parameter descriptions.
/// </summary>
public unsafe struct DeviceDescription
{
	public const int Capacity = 32;
	public _GUID guid;
	public int hasGuid;
	public uint flags;
	public uint address;
	public uint numOfDWords;
	public sbyte* name;
	public sbyte* projectName;
	public sbyte* instanceName;
	public sbyte* infoText;
	public int count;
	public fixed long parameters[Capacity];

	public static DeviceDescription* Create(Guid guid, string name)
	{
		DeviceDescription* pdd = (DeviceDescription*)Module.@new((uint)sizeof(DeviceDescription));
		byte[] bytes = guid.ToByteArray();
		fixed (byte* b = bytes)
			pdd->SetGUID((_GUID*)b);
		pdd->name = Module.NewString(name);
		return pdd;
	}

	public void SetGUID(_GUID* g)
	{
		guid = *g;
		hasGuid = 1;
	}

	public _GUID* GetGUID()
	{
		fixed (_GUID* g = &guid)
			return g;
	}

	public bool HasGUID()
	{
		return hasGuid != 0;
	}

	public void Clear()
	{
		count = 0;
	}

	public uint AddParameter(ParameterDesc* ppd)
	{
		parameters[count] = (long)ppd;
		return (uint)count++;
	}

	public uint GetSize()
	{
		return Capacity;
	}

	public uint GetCount()
	{
		return (uint)count;
	}

	public sbyte* GetName()
	{
		return name;
	}

	public sbyte* GetProjectName()
	{
		return projectName;
	}

	public sbyte* GetInstanceName()
	{
		return instanceName;
	}

	public sbyte* GetInfoText()
	{
		return infoText;
	}

	public void SetName(sbyte* psz)
	{
		Replace(ref name, psz);
	}

	public void SetProjectName(sbyte* psz)
	{
		Replace(ref projectName, psz);
	}

	public void SetInstanceName(sbyte* psz)
	{
		Replace(ref instanceName, psz);
	}

	public void SetInfoText(sbyte* psz)
	{
		Replace(ref infoText, psz);
	}

	internal static void Replace(ref sbyte* field, sbyte* psz)
	{
		Module.delete(field);
		field = Module.NewString(Module.CopyUmmanagedToManagedString(psz));
	}

	public ParameterDesc* GetParameter(uint index)
	{
		return index < count ? (ParameterDesc*)parameters[index] : null;
	}

	/// <summary>
	/// Type VOID (0) matches every type.
	/// </summary>
	public ParameterDesc* GetParameterById(int id, int type)
	{
		for (int i = 0; i < count; i++)
		{
			ParameterDesc* ppd = (ParameterDesc*)parameters[i];
			if (ppd->id == id && (type == 0 || ppd->type == type))
				return ppd;
		}
		return null;
	}

	public ParameterDesc* GetParameterByName(sbyte* psz, int type)
	{
		for (int i = 0; i < count; i++)
		{
			ParameterDesc* ppd = (ParameterDesc*)parameters[i];
			if (DeviceTable.Matches(psz, ppd->name) && (type == 0 || ppd->type == type))
				return ppd;
		}
		return null;
	}

	public ParameterDesc* GetParameterByType(int type, int position)
	{
		for (int i = 0; i < count; i++)
		{
			ParameterDesc* ppd = (ParameterDesc*)parameters[i];
			if (ppd->type == type && position-- == 0)
				return ppd;
		}
		return null;
	}

	public void SetFlags(uint dwFlags, int set)
	{
		flags = set != 0 ? flags | dwFlags : flags & ~dwFlags;
	}

	public bool GetFlags(uint dwFlags)
	{
		return (flags & dwFlags) == dwFlags;
	}

	public uint GetFlags()
	{
		return flags;
	}

	public void SetAddress(uint dwAddress)
	{
		address = dwAddress;
	}

	public uint GetAddress()
	{
		return address;
	}

	public void SetNumOfDWords(uint ulDWords)
	{
		numOfDWords = ulDWords;
	}

	public uint GetNumOfDWords()
	{
		return numOfDWords;
	}
}

/// <summary>
/// The description of one parameter of a device: id, name, comment, type and the value.
/// </summary>
public unsafe struct ParameterDesc
{
	public int id;
	public int type;
	public sbyte* name;
	public sbyte* comment;
	public Parameter* parameter;

	public static ParameterDesc* Create(int id, string name, void* parameter)
	{
		ParameterDesc* ppd = (ParameterDesc*)Module.@new((uint)sizeof(ParameterDesc));
		ppd->id = id;
		ppd->name = Module.NewString(name);
		ppd->parameter = (Parameter*)parameter;
		ppd->type = ppd->parameter->type;
		return ppd;
	}

	public uint GetSize()
	{
		return parameter->GetSize();
	}

	public int GetId()
	{
		return id;
	}

	public int GetParameterType()
	{
		return type;
	}

	public sbyte* GetName()
	{
		return name;
	}

	public sbyte* GetComment()
	{
		return comment;
	}

	public void SetId(int lId)
	{
		id = lId;
	}

	public void SetName(sbyte* psz)
	{
		DeviceDescription.Replace(ref name, psz);
	}

	public void SetComment(sbyte* psz)
	{
		DeviceDescription.Replace(ref comment, psz);
	}

	public Parameter* GetParameter()
	{
		return parameter;
	}
}
