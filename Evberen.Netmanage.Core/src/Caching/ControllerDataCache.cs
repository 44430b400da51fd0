/*
 * Keeps an in-memory list of ControllerData items, unique by ID, and stores it in one file.
 * AddOrSet, Remove and Clear change the list under a shared lock. Save writes the whole list to
 * fileName through VersionIndependentBinaryFormatter, and Load replaces the list with the file's
 * contents. The list starts empty when the object is built, so Load must be called before anything
 * saved earlier is visible.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Evberen.Netmanage.Core.Caching
{
    using Evberen.Netmanage.Core.Controller;

    public class ControllerDataCache
    {
        #region Fields

        /// <summary>
        /// Path of the cache file, fixed for the life of the object.
        /// </summary>
        private readonly string fileName;
        /// <summary>
        /// Construction, Load and CreateNewControllerDataCollection replace this list rather than
        /// filling the old one.
        /// </summary>
        private IList<ControllerData> controllerDataCollection;
        /// <summary>
        /// Lock object that every changing method and Save/Load take before touching the list.
        /// </summary>
        private readonly object syncRoot = new object();

        #endregion

        public ControllerDataCache( string fileName )
        {
            if( string.IsNullOrEmpty( fileName ) == true )
            {
                throw new ArgumentNullException( "fileName", "'fileName' cannot be null or empty." );
            }
            this.fileName = fileName;
            this.CreateNewControllerDataCollection();
        }

        #region Properties

        /// <summary>
        /// Returns the list object itself without taking the lock. A later Load points the field to
        /// a new list, so a reference obtained earlier no longer reflects the cache.
        /// </summary>
        public IList<ControllerData> ControllerDataCollection
        {
            get
            {
                return this.controllerDataCollection;
            }
        }

        #endregion

        /// <summary>
        /// Replaces the first entry whose ID equals the item's ID, using ordinal case-sensitive
        /// string equality, and keeps its position; otherwise the item is appended. For example,
        /// [A, B] with a new B gives [A, B'], and with C gives [A, B, C].
        /// </summary>
        public void AddOrSet( ControllerData controllerDataItem )
        {
            if( controllerDataItem == null )
            {
                throw new ArgumentNullException( "controllerDataItem", "'controllerDataItem' cannot be null." );
            }
            string id = controllerDataItem.ID;
            lock( this.syncRoot )
            {
                for( int i = 0; i < this.controllerDataCollection.Count; i++ )
                {
                    if( this.controllerDataCollection[i].ID == id )
                    {
                        this.controllerDataCollection[i] = controllerDataItem;
                        return;
                    }
                }
                this.controllerDataCollection.Add( controllerDataItem );
            }
        }

        /// <summary>
        /// Removes only the first entry with a matching ID and does nothing when none matches.
        /// Matching is by ID, so the passed object need not be the stored instance.
        /// </summary>
        public void Remove( ControllerData controllerDataItem )
        {
            if( controllerDataItem == null )
            {
                throw new ArgumentNullException( "controllerDataItem", "'controllerDataItem' cannot be null." );
            }
            string id = controllerDataItem.ID;
            lock( this.syncRoot )
            {
                for( int i = 0; i < this.controllerDataCollection.Count; i++ )
                {
                    if( this.controllerDataCollection[i].ID == id )
                    {
                        this.controllerDataCollection.RemoveAt( i );
                        return;
                    }
                }
            }
        }

        public void Clear()
        {
            lock( this.syncRoot )
            {
                this.controllerDataCollection.Clear();
            }
        }

        public void Save()
        {
            lock( this.syncRoot )
            {
                // Creates the target folder if it is missing, so the FileStream below can open the
                // file.
                string directoryName = Path.GetDirectoryName( this.fileName );
                if( Directory.Exists( directoryName ) == false )
                {
                    Directory.CreateDirectory( directoryName );
                }
                // Deleting first means the data goes into a fresh file. OpenOrCreate alone would
                // not truncate, so a longer older file would keep its trailing bytes after the new
                // data.
                if( File.Exists( this.fileName ) == true )
                {
                    File.Delete( this.fileName );
                }
                using( Stream stream = new FileStream( this.fileName, FileMode.OpenOrCreate, FileAccess.Write ) )
                {
                    VersionIndependentBinaryFormatter formatter = new VersionIndependentBinaryFormatter();
                    formatter.Serialize( stream, this.controllerDataCollection );
                }
            }
        }

        public void Load()
        {
            lock( this.syncRoot )
            {
                // A missing file or an empty file gives an empty list instead of an exception, so
                // a Load before the first Save succeeds.
                if( File.Exists( this.fileName ) == false )
                {
                    this.CreateNewControllerDataCollection();
                    return;
                }
                using( Stream stream = new FileStream( this.fileName, FileMode.OpenOrCreate, FileAccess.Read ) )
                {
                    if( stream.Length == 0 )
                    {
                        this.CreateNewControllerDataCollection();
                        return;
                    }
                    VersionIndependentBinaryFormatter formatter = new VersionIndependentBinaryFormatter();
                    // The cast expects the stored object to be an IList<ControllerData>, which is
                    // what Save writes. Any other content throws InvalidCastException.
                    this.controllerDataCollection = (IList<ControllerData>)formatter.Deserialize( stream );
                }
            }
        }

        private void CreateNewControllerDataCollection()
        {
            this.controllerDataCollection = new List<ControllerData>();
        }
    }
}
