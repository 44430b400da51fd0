// Stand-in for the native data structs of the PD-ALI layer (see Module.cs): parameters read by
// logical address, the memory file for whole files and texts, and the file information records
// whose byte offsets Evberen.Com.PDALI reads directly (the name pointer is 32-bit).
using System;
using System.IO;
using System.Runtime.InteropServices;

public unsafe struct PacDriveParameter
{
	public uint logicalAddress;
	public int size;
	public uint timestamp;
	public int valid;
	public byte* data;

	/// <summary>
	/// The data gets 8 zero bytes more than its size, so it always ends as a string and the typed
	/// reads stay inside it.
	/// </summary>
	public void Init(uint address, int newSize)
	{
		Free();
		logicalAddress = address;
		size = newSize;
		valid = 0;
		timestamp = 0;
		data = (byte*)Module.@new((uint)newSize + 8);
	}

	public sbyte* GetAsSTRING()
	{
		return (sbyte*)data;
	}

	public void Free()
	{
		Module.delete(data);
		data = null;
	}
}

/// <summary>
/// A growing list of parameters; the count is at offset 8.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public unsafe struct PacDriveParameterArray
{
	[FieldOffset(0)] public PacDriveParameter* items;
	[FieldOffset(8)] public int count;
	[FieldOffset(12)] public int capacity;

	public PacDriveParameter* Append(uint address, uint size)
	{
		if (count == capacity)
		{
			capacity = Math.Max(8, capacity * 2);
			PacDriveParameter* grown = (PacDriveParameter*)Module.@new((uint)(capacity * sizeof(PacDriveParameter)));
			for (int i = 0; i < count; i++)
				grown[i] = items[i];
			Module.delete(items);
			items = grown;
		}
		items[count].Init(address, (int)size);
		return items + count++;
	}

	public PacDriveParameter* GetAt(uint index)
	{
		return index < count ? items + index : null;
	}

	public void Free()
	{
		for (int i = 0; i < count; i++)
			items[i].Free();
		Module.delete(items);
		items = null;
		count = capacity = 0;
	}
}

/// <summary>
/// A memory file the layer writes received files and texts into.
/// </summary>
public unsafe struct CMemFile
{
	public byte* data;
	public int length;
	public int capacity;

	public void Reset()
	{
		length = 0;
	}

	public void Write(byte[] bytes, int offset, int count)
	{
		if (length + count > capacity)
		{
			capacity = Math.Max(length + count, capacity * 2);
			data = (byte*)(data == null ? Marshal.AllocHGlobal(capacity) : Marshal.ReAllocHGlobal((IntPtr)data, (IntPtr)capacity));
		}
		Marshal.Copy(bytes, offset, (IntPtr)(data + length), count);
		length += count;
	}

	public void Free()
	{
		if (data != null)
			Marshal.FreeHGlobal((IntPtr)data);
		data = null;
		length = capacity = 0;
	}
}

/// <summary>
/// File information of the single-file service: name at 4, exists at 8, directory at 9, size at
/// 12, access, modify and change time (seconds since 1970) at 16, 20 and 24.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 28)]
public unsafe struct CFileInformation
{
	[FieldOffset(4)] public int name;
	[FieldOffset(8)] public byte exists;
	[FieldOffset(9)] public byte isDirectory;
	[FieldOffset(12)] public uint size;
	[FieldOffset(16)] public uint accessTime;
	[FieldOffset(20)] public uint modifyTime;
	[FieldOffset(24)] public uint changeTime;

	public void Set(string fileName, string localPath)
	{
		Free();
		name = (int)Module.NewString(fileName);
		FileSystemInfo info = CFileInformation2.Info(localPath);
		exists = (byte)(info.Exists ? 1 : 0);
		isDirectory = (byte)(info is DirectoryInfo ? 1 : 0);
		size = exists != 0 && isDirectory == 0 ? (uint)((FileInfo)info).Length : 0;
		accessTime = exists != 0 ? CFileInformation2.Seconds(info.LastAccessTimeUtc) : 0;
		modifyTime = exists != 0 ? CFileInformation2.Seconds(info.LastWriteTimeUtc) : 0;
		changeTime = exists != 0 ? CFileInformation2.Seconds(info.CreationTimeUtc) : 0;
	}

	public void CopyFrom(CFileInformation* source)
	{
		Free();
		this = *source;
		name = (int)Module.NewString(Module.CopyUmmanagedToManagedString((sbyte*)source->name));
	}

	public void Free()
	{
		Module.delete((void*)name);
		name = 0;
	}
}

/// <summary>
/// File information of the directory service: name at 4, flags at 8 (0 file, 1 directory, 2
/// drive), size at 12, creation, access and modification time at 16, 20 and 24, Win32 attributes
/// at 28.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 32)]
public unsafe struct CFileInformation2
{
	[FieldOffset(4)] public int name;
	[FieldOffset(8)] public sbyte flags;
	[FieldOffset(12)] public int size;
	[FieldOffset(16)] public uint timeCreation;
	[FieldOffset(20)] public uint timeLastAccess;
	[FieldOffset(24)] public uint timeLastModification;
	[FieldOffset(28)] public uint attributes;

	public void Set(string fileName, string localPath)
	{
		Free();
		name = (int)Module.NewString(fileName);
		FileSystemInfo info = Info(localPath);
		bool directory = info is DirectoryInfo;
		flags = (sbyte)(directory ? 1 : 0);
		size = directory ? 0 : (int)((FileInfo)info).Length;
		timeCreation = Seconds(info.CreationTimeUtc);
		timeLastAccess = Seconds(info.LastAccessTimeUtc);
		timeLastModification = Seconds(info.LastWriteTimeUtc);
		// FILE_ATTRIBUTE_DIRECTORY or FILE_ATTRIBUTE_ARCHIVE
		attributes = directory ? 0x10u : 0x20u;
	}

	public void CopyFrom(CFileInformation2* source)
	{
		Free();
		this = *source;
		name = (int)Module.NewString(Module.CopyUmmanagedToManagedString((sbyte*)source->name));
	}

	public void Free()
	{
		Module.delete((void*)name);
		name = 0;
	}

	internal static FileSystemInfo Info(string localPath)
	{
		return Directory.Exists(localPath) ? (FileSystemInfo)new DirectoryInfo(localPath) : new FileInfo(localPath);
	}

	internal static uint Seconds(DateTime utc)
	{
		return (uint)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}
}
