/*
 * Connects a controller archive with a ControllerDataCache backed by one file. Loading pushes
 * every cached item into the archive. Saving rebuilds the cache from the archive items whose
 * connection is locked to the cache and then writes it, so the file holds only locked controllers.
 * Reset empties the cache and deletes the file.
 */
using System;
using System.IO;

namespace Evberen.Netmanage.Core.Caching
{
    using Evberen.Netmanage.Core.Controller;
    
    public class ControllersDataArchiveCache
    {
        #region Fields

        private readonly IControllersDataArchive controllersDataArchive;
        private readonly string fileName;
        private ControllerDataCache controllerDataCache;

        #endregion

        public ControllersDataArchiveCache( IControllersDataArchive controllersDataArchive, string fileName )
        {
            if( controllersDataArchive == null )
            {
                throw new ArgumentNullException( "controllersDataArchive", "'controllersDataArchive' cannot be null." );
            }
            if( string.IsNullOrEmpty( fileName ) == true )
            {
                throw new ArgumentNullException( "fileName", "'fileName' cannot be null or empty." );
            }

            this.controllersDataArchive = controllersDataArchive;
            this.fileName = fileName;

            this.controllerDataCache = new ControllerDataCache( this.fileName );
        }

        public void LoadCacheFromFile()
        {
            // The file must be loaded before the push; otherwise the archive would receive only
            // the empty starting list.
            this.controllerDataCache.Load();
            this.UpdateArchiveFromCache();
        }

        public void SaveCacheToFile()
        {
            // Clearing first drops entries that are gone from the archive or no longer locked, so
            // the file mirrors the current locked set instead of growing.
            this.ClearCache();
            this.UpdateCacheFromArchive();
            this.controllerDataCache.Save();
        }

        public void Reset()
        {
            this.ClearCache();
            File.Delete(this.fileName);
        }

        private void UpdateArchiveFromCache()
        {
            foreach( ControllerData controllerData in this.controllerDataCache.ControllerDataCollection )
            {
                this.controllersDataArchive.SetControllerData( controllerData );
            }
        }

        private void UpdateCacheFromArchive()
        {
            // Iterates the array from ToArray, not the live Data collection. Only LockedToCache
            // entries are copied, so three archive items with one of them locked give a one-item
            // cache.
            foreach( ControllerData controllerData in this.controllersDataArchive.Data.ToArray() )
            {
                if( controllerData.ConnectionInformation.LockedToCache == true )
                {
                    this.controllerDataCache.AddOrSet( controllerData );
                }
            }
        }

        private void ClearCache()
        {
            this.controllerDataCache.Clear();
        }
    }
}
