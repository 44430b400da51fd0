/*
 * Keeps PDFileInformation objects in an untyped ArrayList and casts each back on GetAt. Clear
 * drops only the references, leaving each object's native record to its own __dtor or finalizer.
 */
using System;
using System.Collections;


using Evberen.Com.PDALI;



namespace Evberen.Com.PDALI
{
  public class PDFileInformationList
  {
    public PDFileInformationList ()
    {
      m_pFileInformationList = new ArrayList ();
    }
    #region Public
    public void Add (PDFileInformation pFileInfo)
    {
      m_pFileInformationList.Add(pFileInfo);
    }

    public int GetCount ()
    {
        return m_pFileInformationList.Count;
    }

    public PDFileInformation GetAt (int index)
    {
      // An index outside 0 to GetCount() - 1 throws ArgumentOutOfRangeException from ArrayList.
      return (PDFileInformation)m_pFileInformationList[index];
    }
    public void Clear ()
    {
      m_pFileInformationList.Clear();
    }
    #endregion
    public void __dtor()
    {
      GC.SuppressFinalize(this);
    }
    /// <summary>
    /// The list is public, so callers can add items of other types, and GetAt would then fail on
    /// the cast.
    /// </summary>
    public ArrayList m_pFileInformationList;
  }
}
