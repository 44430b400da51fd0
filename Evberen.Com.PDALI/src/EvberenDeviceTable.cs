/*
 * Wraps a native device table pointer and forwards each operation, such as adding, removing,
 * looking up and counting devices, to Module functions together with that pointer. Devices go in
 * and come out as EvberenDeviceDescription wrappers around native description pointers. The
 * lookups that take a name, project or instance follow one pattern. They copy each non-null string
 * into a new zero-terminated native buffer, make the native call, and then delete those buffers. A
 * null string is passed on as a null pointer. The shorter GetDevice and FindDevice overloads fill
 * the missing trailing arguments with null and delegate to the three-argument forms.
 */
using System;
using System.Runtime.InteropServices;
using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
	public class EvberenDeviceTable
	{
		/// <summary>
		/// Stores the given pointer without copying the table, so this wrapper and any other holder
		/// of the pointer see the same native entries.
		/// </summary>
		public unsafe EvberenDeviceTable (DeviceTable* pdt)
		{
			m_pdt = pdt;
		}

		/// <summary>
		/// A new, empty native table.
		/// </summary>
		public unsafe EvberenDeviceTable ()
		{
			// Allocates exactly sizeof(DeviceTable) bytes through Module.@new and keeps the
			// pointer as the wrapper's only state.
			m_pdt = (DeviceTable*)Module.@new((uint)sizeof(DeviceTable));
		}

		/// <summary>
		/// Hands over the description's native pointer, so pdd must not be null; the ulong returned
		/// is whatever Module.xg yields.
		/// </summary>
		public unsafe ulong AddDevice (EvberenDeviceDescription pdd)
		{
			return Module.xg(m_pdt, pdd.GetInternalDeviceDescription());
		}

		public unsafe void RemoveDevice (ulong ul)
		{
			// The ulong is narrowed to uint before the call, so its high bits are dropped; e.g.
			// 0x1_0000_0002 becomes 2.
			Module.xh(m_pdt, (uint)ul);
		}

		public unsafe void RemoveDevice (EvberenDeviceDescription pdd)
		{
			// Calls the same Module.xh as the index overload; C# picks this form from the
			// DeviceDescription pointer argument.
			Module.xh(m_pdt, pdd.GetInternalDeviceDescription());
		}

		public unsafe ulong GetSize ()
		{
			return Module.xi(m_pdt);
		}

		public unsafe ulong GetCount ()
		{
			// EvberenGatewayParameters.RefreshDeviceTable uses this same Module.xj result as the
			// number of entries to remove, index by index from the top.
			return Module.xj(m_pdt);
		}

		public unsafe EvberenDeviceDescription GetDevice (string pszName, string pszProject, string pszInstance)
		{
            sbyte* name;
            // Each buffer gets Length + 1 bytes so the terminating zero fits; e.g. "Drive" (5
            // characters) gets a 6-byte buffer.
            if( null != pszName )
                name = (sbyte*)Module.@new((uint)(pszName.Length + 1));
            else
                name = null;
            sbyte* project;
            if ( null != pszProject )
                project = (sbyte*)Module.@new((uint)(pszProject.Length + 1));
            else
                project = null;            
            sbyte* instance;
            if ( null != pszInstance )
                instance = (sbyte*)Module.@new((uint)(pszInstance.Length + 1));
            else
                instance = null;
            
            
            // The same null checks gate allocation, copy and delete, so a null argument never
            // reaches CopyManagedToUnmanagedString or Module.delete.
            if( null != pszName )
                Module.CopyManagedToUnmanagedString( pszName, name, pszName.Length + 1 );
            if( null != pszProject )
                Module.CopyManagedToUnmanagedString( pszProject, project, pszProject.Length + 1 );
            if( null != pszInstance )
                Module.CopyManagedToUnmanagedString( pszInstance, instance, pszInstance.Length + 1 );
            DeviceDescription* dd = Module.xk(m_pdt, name, project, instance);
            // The buffers are deleted right after the lookup returns, so the native side must not
            // keep these string pointers.
            if (pszName != null)
                Module.delete(name);
            if (pszProject != null)
                Module.delete(project);
            if (pszInstance != null)
                Module.delete(instance);            
            
            // A null native result stays null here instead of becoming a wrapper around a null
            // pointer, so callers must check for null.
            EvberenDeviceDescription ddIntern = null;
            if (dd != null)
                ddIntern = new EvberenDeviceDescription(dd);
			return ddIntern;
		}
        public EvberenDeviceDescription GetDevice(string  pszName, string pszProject)
		{
            // Passes a null instance; GetDevice(name) in turn passes a null project, so both end
            // in the three-argument form.
            return this.GetDevice(pszName,pszProject,null);
        }
		public EvberenDeviceDescription GetDevice (string  pszName)
		{
            return this.GetDevice(pszName,null);
        }
		/// <summary>
		/// The GUID takes the place of the name string and is handed over through GetGCGUID, so
		/// only the project and instance need native buffers.
		/// </summary>
		public unsafe EvberenDeviceDescription GetDevice (EvberenGUID guid, string pszProject, string pszInstance)
		{
           		  
            sbyte*  project;
            if ( null != pszProject )
                project = (sbyte*)Module.@new((uint)(pszProject.Length + 1));
            else
                project = null;            
            sbyte* instance;
            if ( null != pszInstance )
                instance = (sbyte*)Module.@new((uint)(pszInstance.Length + 1));
            else
                instance = null;
           
           
            if( null != pszProject )
                Module.CopyManagedToUnmanagedString( pszProject, project, pszProject.Length + 1 );
            if( null != pszInstance )
                Module.CopyManagedToUnmanagedString( pszInstance, instance, pszInstance.Length + 1 );
            DeviceDescription* dd = Module.xk(m_pdt, guid.GetGCGUID(), project, instance);
            if (pszProject != null)
                Module.delete(project);
            if (pszInstance != null)
                Module.delete(instance);            
            
            EvberenDeviceDescription ddIntern = null;
            if (dd != null)
                ddIntern = new EvberenDeviceDescription(dd);
			return ddIntern;
		}
       public EvberenDeviceDescription GetDevice (EvberenGUID guid, string pszProject)
		{
            return this.GetDevice(guid, pszProject,null);
        }
        public unsafe EvberenDeviceDescription GetDevice (ulong ul)
		{
			// Narrows ul to uint in the same way as RemoveDevice(ulong).
			DeviceDescription* dd = Module.xk(m_pdt, (uint)ul);
			EvberenDeviceDescription ddIntern = null;
			if (dd != null)
				ddIntern = new EvberenDeviceDescription(dd);
			return ddIntern;
		}

		public unsafe ulong FindDevice (EvberenDeviceDescription pdd)
		{
			// Looks up by description pointer through Module.xl; FindDeviceByDescription passes
			// the same pointer to Module.xm instead.
			return Module.xl(m_pdt, pdd.GetInternalDeviceDescription());
		}

		/// <summary>
		/// Follows the same allocate, copy, call and delete steps as GetDevice, but returns the
		/// ulong from Module.xl instead of a description.
		/// </summary>
		public unsafe ulong FindDevice (string pszName, string pszProject, string pszInstance)
		{
			
			sbyte* name;
            if( null != pszName )
                name = (sbyte*)Module.@new((uint)(pszName.Length + 1));
            else
                name = null;
            sbyte* project;
            if ( null != pszProject )
                project = (sbyte*)Module.@new((uint)(pszProject.Length + 1));
            else
                project = null;            
            sbyte* instance;
            if ( null != pszInstance )
                instance = (sbyte*)Module.@new((uint)(pszInstance.Length + 1));
            else
                instance = null;
            
            
            if( null != pszName )
                Module.CopyManagedToUnmanagedString( pszName, name, pszName.Length + 1 );
            if( null != pszProject )
                Module.CopyManagedToUnmanagedString( pszProject, project, pszProject.Length + 1 );
            if( null != pszInstance )
                Module.CopyManagedToUnmanagedString( pszInstance, instance, pszInstance.Length + 1 );
            ulong ulRet = Module.xl(m_pdt, name, project, instance);
            if (pszName != null)
                Module.delete(name);
            if (pszProject != null)
                Module.delete(project);
            if (pszInstance != null)
                Module.delete(instance);
            
            return ulRet;
		}
		public ulong FindDevice (string pszName, string pszProject)
		{
            return this.FindDevice(pszName,pszProject,null);
		}
		public ulong FindDevice (string pszName)
		{
            return FindDevice(pszName,null);
        }
		public unsafe ulong FindDevice (EvberenGUID guid, string pszProject, string pszInstance)
		{
			sbyte* project;
	        if ( null != pszProject )
	            project = (sbyte*)Module.@new((uint)(pszProject.Length + 1));
	        else
	            project = null;            
	        sbyte* instance;
	        if ( null != pszInstance )
	            instance = (sbyte*)Module.@new((uint)(pszInstance.Length + 1));
	        else
	            instance = null;
	        
	        
	        if( null != pszProject )
	            Module.CopyManagedToUnmanagedString( pszProject, project, pszProject.Length + 1 );
	        if( null != pszInstance )
	            Module.CopyManagedToUnmanagedString( pszInstance, instance, pszInstance.Length + 1 );
	        
            ulong ulRet = Module.xl(m_pdt, guid .GetGCGUID(), project, instance);
            if (pszProject != null)
                Module.delete(project);
            if (pszInstance != null)
                Module.delete(instance);
            return ulRet;
		}
		public ulong FindDevice (EvberenGUID guid, string pszProject)
		{
            return FindDevice(guid,pszProject,null );
        }
		public ulong FindDevice (EvberenGUID guid)
		{
            // Chains through FindDevice(guid, null) to the three-argument form with a null project
            // and a null instance.
            return FindDevice(guid,null );
        }
		public unsafe ulong FindDeviceByDescription (EvberenDeviceDescription pdd)
		{
			return Module.xm(m_pdt, pdd.GetInternalDeviceDescription());
		}
		/// <summary>
		/// Exposes the raw pointer so other wrappers, e.g. EvberenDialogParameters.pdtUser, can
		/// store it in native blocks; it is valid only while the native table exists.
		/// </summary>
		public unsafe DeviceTable* GetInternalDeviceTable ()
		{
			return m_pdt;
		}
		[return: MarshalAs (UnmanagedType.U1)]
		public bool RefreshDeviceTable ()
		{
			// Returns true without any native call; the gateway-driven refresh is
			// EvberenGatewayParameters.RefreshDeviceTable.
			return true;
		}
		/// <summary>
		/// The table belongs to its owner, so there is nothing to finalize.
		/// </summary>
		public void __dtor()
		{
			GC.SuppressFinalize(this);
		}
		private unsafe DeviceTable *m_pdt;
	}
}
