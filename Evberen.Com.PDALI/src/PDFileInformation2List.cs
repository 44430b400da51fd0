/*
 * Keeps PDFileInformation2 objects in an untyped ArrayList and casts each back on GetAt. Clear
 * drops the references only; the native records are freed by each object's own __dtor or
 * finalizer.
 */
using System;
using System.Collections;


using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
	public class PDFileInformation2List
	{
		public PDFileInformation2List()
		{
            m_pFileInformation2List = new ArrayList();
		}
		#region Public
		public void Add(PDFileInformation2 pFileInfo) 
		{
			m_pFileInformation2List.Add(pFileInfo);
		}

		public int GetCount() 
		{
			return m_pFileInformation2List.Count;
		}

 	    public PDFileInformation2 GetAt(int index) 
		{
			// An index outside 0 to GetCount() - 1 throws ArgumentOutOfRangeException from
			// ArrayList.
			return (PDFileInformation2)m_pFileInformation2List[index];
		}
		public void Clear() 
		{
			m_pFileInformation2List.Clear();
		}
		#endregion
		public void __dtor()
		{
			GC.SuppressFinalize(this);
		}
		private ArrayList m_pFileInformation2List;
	}
}
