using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;

using Evberen.Netmanage.Core.Controller.Merge;
using Evberen.Netmanage.Core.Messaging.ThreadMessaging;
using Evberen.Utility.Misc;

namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// The controllers data archive in a memory mapped file, which the netmanage server and
	/// the netmanage tools share. The file lies in the all users application data folder
	/// of netmanage, a process semaphore guards it. Layout: int change count, int length of
	/// the data, the data (the serialized ControllerDataCollection).
	/// </summary>
	public class MmfControllersDataArchive : IControllersDataArchive2
	{
		private const string ArchiveName = "NetmanageControllersDataArchive";
		private const int HeaderSize = 8;

		/// <summary>
		/// The interval in milliseconds in which the archive is checked for changes and timeouts.
		/// </summary>
		private const int PollInterval = 500;

		private readonly CoreEntry coreEntry;
		private readonly int size;
		private readonly ProcessSemaphore semaphore;
		private readonly FileStream file;
		private readonly MemoryMappedFile mappedFile;
		private readonly MemoryMappedViewAccessor accessor;
		private readonly System.Timers.Timer pollTimer;
		private int lastChangeCount;

		public MmfControllersDataArchive(CoreEntry coreEntry, int size)
		{
			this.coreEntry = coreEntry;
			this.size = size;
			this.semaphore = new ProcessSemaphore(ArchiveName, 1, 1);
			try
			{
				string path = EvberenPreferences.GetEvberenAllUsersApplicationDataPath(CoreEntry.SettingsApplicationName, CoreEntry.SettingsVersion) + "\\" + ArchiveName + ".mmf";
				this.file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
				if (this.file.Length < size)
				{
					this.file.SetLength(size);
				}
				this.mappedFile = MemoryMappedFile.CreateFromFile(this.file, null, size, MemoryMappedFileAccess.ReadWrite, null, HandleInheritability.None, true);
				this.accessor = this.mappedFile.CreateViewAccessor(0, size);
			}
			catch (Exception e)
			{
				throw new IOException(NetmanageResourceManager.Instance.GetString("err_MemoryMappingFailedException", CultureInfo.CurrentUICulture), e);
			}
			this.lastChangeCount = this.accessor.ReadInt32(0);

			this.pollTimer = new System.Timers.Timer(PollInterval);
			this.pollTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnPollTimer_Elapsed);
		}

		public event ControllerDataEventHandler ControllerDataChanged;

		public ControllerDataCollection Data
		{
			get
			{
				this.semaphore.Acquire();
				try
				{
					return this.Read();
				}
				finally
				{
					this.semaphore.Release();
				}
			}
		}

		public bool Enabled
		{
			get { return this.pollTimer.Enabled; }
			set { this.pollTimer.Enabled = value; }
		}

		public ControllerData GetControllerData(string id)
		{
			foreach (ControllerData controllerData in this.Data)
			{
				if (controllerData.ID == id)
				{
					return controllerData;
				}
			}
			return null;
		}

		public void SetControllerData(ControllerData controllerData)
		{
			controllerData.ControllerLifeState = ControllerData.LifeState.ALIVE;
			controllerData.MarkDeletableTime = DateTime.Now.AddMilliseconds(this.coreEntry.EngineSettings.DeleteTimeout);

			this.semaphore.Acquire();
			try
			{
				ControllerDataCollection collection = this.Read();
				Hashtable existingControllerData = new Hashtable();
				foreach (ControllerData existing in collection)
				{
					existingControllerData[existing.ID] = existing;
				}

				IControllerDataMergeStrategy mergeStrategy = controllerData.ConnectionInformation == null
					? new NoPluginInteractionControllerDataMergeStrategy(controllerData, existingControllerData)
					: ControllerDataMergeFactory.CreateControllerDataMergeStrategy(controllerData, existingControllerData);
				mergeStrategy.Merge();

				// Keep the order of the known controllers, new ones come last.
				ControllerDataCollection merged = new ControllerDataCollection();
				foreach (ControllerData existing in collection)
				{
					if (existingControllerData.ContainsKey(existing.ID))
					{
						merged.Add((ControllerData)existingControllerData[existing.ID]);
						existingControllerData.Remove(existing.ID);
					}
				}
				foreach (ControllerData added in existingControllerData.Values)
				{
					merged.Add(added);
				}
				this.Write(merged);
			}
			finally
			{
				this.semaphore.Release();
			}
			this.OnControllerDataChanged();
		}

		public void RemoveDeletables()
		{
			this.Remove(delegate(ControllerData controllerData) { return controllerData.ControllerLifeState == ControllerData.LifeState.DELETABLE; });
		}

		public void RemoveController(string id)
		{
			this.Remove(delegate(ControllerData controllerData) { return controllerData.ID == id; });
		}

		public void RemoveController(int removeMode)
		{
			this.Remove(delegate(ControllerData controllerData)
			{
				return removeMode == (int)RemoveControllerModes.RemoveAll
					|| controllerData.ConnectionInformation == null
					|| !controllerData.ConnectionInformation.LockedToCache;
			});
		}

		public void RemoveDeletableController()
		{
			this.RemoveDeletables();
		}

		/// <summary>
		/// Marks the controllers of the interface (all if null) deletable that haven't answered
		/// within the delete timeout, and removes them if the engine settings say so.
		/// </summary>
		public void UpdateDeletableControllerTimeouts(string interfaceName)
		{
			bool changed = false;
			this.semaphore.Acquire();
			try
			{
				ControllerDataCollection collection = this.Read();
				foreach (ControllerData controllerData in collection)
				{
					bool onInterface = interfaceName == null
						|| (controllerData.ConnectionInformation != null && controllerData.ConnectionInformation.ReceivedInterfaceNames.Contains(interfaceName));
					if (onInterface && controllerData.CheckLifeState && controllerData.ControllerLifeState == ControllerData.LifeState.ALIVE
						&& DateTime.Now > controllerData.MarkDeletableTime)
					{
						controllerData.ControllerLifeState = ControllerData.LifeState.DELETABLE;
						controllerData.DeleteTime = DateTime.Now;
						changed = true;
					}
				}
				if (changed)
				{
					this.Write(collection);
				}
			}
			finally
			{
				this.semaphore.Release();
			}
			if (changed)
			{
				this.OnControllerDataChanged();
				if (this.coreEntry.EngineSettings.AutoRemoveDeletableController)
				{
					this.RemoveDeletables();
				}
			}
		}

		public void Dispose()
		{
			this.pollTimer.Dispose();
			this.accessor.Dispose();
			this.mappedFile.Dispose();
			this.file.Close();
			this.semaphore.Dispose();
		}

		private void Remove(Predicate<ControllerData> match)
		{
			int removed;
			this.semaphore.Acquire();
			try
			{
				ControllerDataCollection collection = this.Read();
				removed = collection.RemoveAll(match);
				if (removed > 0)
				{
					this.Write(collection);
				}
			}
			finally
			{
				this.semaphore.Release();
			}
			if (removed > 0)
			{
				this.OnControllerDataChanged();
			}
		}

		private ControllerDataCollection Read()
		{
			int length = this.accessor.ReadInt32(4);
			if (length <= 0)
			{
				return new ControllerDataCollection();
			}
			byte[] data = new byte[length];
			this.accessor.ReadArray(HeaderSize, data, 0, length);
			using (MemoryStream stream = new MemoryStream(data))
			{
				return (ControllerDataCollection)new VersionIndependentBinaryFormatter().Deserialize(stream);
			}
		}

		private void Write(ControllerDataCollection collection)
		{
			byte[] data;
			using (MemoryStream stream = new MemoryStream())
			{
				new VersionIndependentBinaryFormatter().Serialize(stream, collection);
				data = stream.ToArray();
			}
			if (data.Length > this.size - HeaderSize)
			{
				throw new InvalidOperationException(NetmanageResourceManager.Instance.GetString("err_MemoryMappedArrayFailedException", CultureInfo.CurrentUICulture));
			}
			this.accessor.WriteArray(HeaderSize, data, 0, data.Length);
			this.accessor.Write(4, data.Length);
			this.lastChangeCount = this.accessor.ReadInt32(0) + 1;
			this.accessor.Write(0, this.lastChangeCount);
			this.accessor.Flush();
		}

		private void OnControllerDataChanged()
		{
			if (this.ControllerDataChanged != null)
			{
				this.ControllerDataChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Reports the changes that other processes made and checks the timeouts.
		/// </summary>
		private void OnPollTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			int changeCount = this.accessor.ReadInt32(0);
			if (changeCount != this.lastChangeCount)
			{
				this.lastChangeCount = changeCount;
				this.OnControllerDataChanged();
			}
			this.UpdateDeletableControllerTimeouts(null);
		}
	}
}
