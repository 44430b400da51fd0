using System;
using System.Collections;

namespace PDInfoManager
{
	// Keeps track of the PLC object names in use.
	public class PlcObjectNameManager
	{
		private OvIni ovIni = null;

		// A hashtable of all the used Alias and Instance names. This is a single list	
		// so that no duplicate names are ever used in the PLC program.
		private Hashtable usedNames = new Hashtable();

		// A hashtable used to keep track of how many objects use the ObjectId as part of their name.
		private Hashtable objectIdMaxMax = new Hashtable();

		// A hashtable used to keep track of all the readonly AV objects.
		private Hashtable readOnlyNamedPath = new Hashtable();


		public PlcObjectNameManager(OvIni ovIni)
		{
			this.ovIni = ovIni;
		}

		private void AddToObjectIdMaxMax(string name)
		{
			// Counts are kept per upper-cased id, stored as strings, so lookups are
			// case-insensitive.
			string objectId = name.ToUpper();
			if ( !objectIdMaxMax.ContainsKey(objectId) )
				objectIdMaxMax.Add(objectId, "1");
			else
			{
				string nr = objectIdMaxMax[objectId].ToString();
				int value = Int32.Parse(nr)+1;
				objectIdMaxMax[objectId] = value.ToString();
			}
		}

		/// <summary>
		/// An unknown id is seeded with "1" rather than 0, so a remove before any add leaves a
		/// count of one; existing counts are clamped at zero.
		/// </summary>
		private void RemoveFromObjectIdMaxMax(string name)
		{
			string objectId = name.ToUpper();
			if ( !objectIdMaxMax.ContainsKey(objectId) )
				objectIdMaxMax.Add(objectId, "1");
			else
			{
				string nr = objectIdMaxMax[objectId].ToString();
				int value = Int32.Parse(nr)-1;
				if ( value < 0 )
					value = 0;
				objectIdMaxMax[objectId] = value.ToString();
			}
		}


		// Returns the MaxMax of a specific ObjectId.
		public int GetMaxMax(string objectId)
		{
			objectId = objectId.ToUpper();
			if ( objectIdMaxMax.ContainsKey(objectId) )
				return Int32.Parse(objectIdMaxMax[objectId].ToString());

			return 0;
		}

		// Returns true if the MaxMax has been exceeded
		public bool GetMaxMaxOverflow(string objectId)
		{
			int iMaxMax = ovIni.GetMaxMax(objectId);
			if ( iMaxMax == -1 )
				return false;

			// The limit is reached when the count equals it, e.g. a limit of 4 with 4 objects
			// already reports overflow; -1 means no limit.
			return (GetMaxMax(objectId) >= iMaxMax);
		}


		// Methods to keep track of all the Object & Instance names in use.
		private void AddToUsedNames(string name)
		{
			// Names are upper-cased, so "Do_1" and "DO_1" count as the same name.
			string nameUpper = name.ToUpper();
			if ( !usedNames.ContainsKey(nameUpper) )
				usedNames.Add(nameUpper, nameUpper);
		}
		private void RemoveFromUsedNames(string name)
		{
			string nameUpper = name.ToUpper();
			if ( usedNames.ContainsKey(nameUpper) )
				usedNames.Remove(nameUpper);
		}

		// Methods to keep track of all the readonly AV object named paths.
		private void AddToReadOnlyNamedPath(string namedPath)
		{
			string namedPathUpper = namedPath.ToUpper();
			if ( !readOnlyNamedPath.ContainsKey(namedPathUpper) )
				readOnlyNamedPath.Add(namedPathUpper, namedPathUpper);
		}
		private void UpdateReadOnlyNamedPath(string namedPath, bool readOnly)
		{
			string namedPathUpper = namedPath.ToUpper();
			if ( readOnly ) 
				AddToReadOnlyNamedPath(namedPath);
			else
				RemoveFromReadOnlyNamedPath(namedPath);
		}
		private void RemoveFromReadOnlyNamedPath(string namedPath)
		{
			string namedPathUpper = namedPath.ToUpper();
			if ( readOnlyNamedPath.ContainsKey(namedPathUpper) )
				readOnlyNamedPath.Remove(namedPathUpper);
		}


		// is the name in use?
		public bool NameExists(string name)	{ return usedNames.ContainsKey(name.ToUpper()); }

		// is the object named path readonly?
		public bool IsReadOnly(string namedPath) { return readOnlyNamedPath.ContainsKey(namedPath.ToUpper()); }
		

		public void Add(string objectId, string objectName)
		{
			AddToUsedNames(objectName);
			AddToObjectIdMaxMax(objectId);
		}

		// A readonly object has been added to the program, Object tree and Instance tree.
		private void Add(string objectId, string objectName, string readOnlyNamedPath)
		{
			AddToUsedNames(objectName);
			AddToObjectIdMaxMax(objectId);
			AddToReadOnlyNamedPath(readOnlyNamedPath);
		}


		// Register an AV object in the name manager.
		public void Register(string objectId, string objectName, string objectNamedPath, bool readOnly)
		{
			string name = objectName;

			// A name already in use is not counted again; only its read-only state is updated, so
			// registering twice keeps the count at one.
			if ( NameExists(name) )
				UpdateReadOnlyNamedPath(objectNamedPath, readOnly);
			else
			{
				if ( readOnly )
					Add(objectId, name, objectNamedPath);
				else
					Add(objectId, name);
			}
		}

		// UnRegister an AV object in the name manager.
		public void UnRegister(string objectId, string objectName, string objectNamedPath)
		{
			string name = objectName;

			// The read-only path is always cleared first, even if the name was never registered,
			// and the count for the id is decremented regardless.
			UpdateReadOnlyNamedPath(objectNamedPath, false);
			Remove(objectId, name);
		}


		public void Remove(string objectId, string objectName)
		{
			RemoveFromUsedNames(objectName);
			RemoveFromObjectIdMaxMax(objectId);
		}

		public void Update(string objectId, string oldobjectName, string newObjectName)
		{
			// Removing then adding leaves the count for the id unchanged while swapping the name.
			Remove(objectId, oldobjectName);
			Add(objectId, newObjectName);
		}

		// used to get the DefaultObjectName for a specific ObjectId. This method takes care 
		// of naming conventions too.
		public string GetNextDefaultName(string objectId)
		{
			// Determine the name postfix. For example:
			// DO_0, DO_1, DO_2, etc...
			string postfix = "0";

			int iMaxMax = GetMaxMax(objectId);
			// With no objects yet for the id, the postfix stays "0" and the loop is skipped.
			if ( iMaxMax > 0 )
			{
				string name = ovIni.GetDefaultObjectName(objectId).ToUpper();
				int i = 0;
				// The probe checks only the NAME_i form, so a bare NAME in use is not seen here;
				// the loop stops at the first free suffix, e.g. DO_0 and DO_1 taken gives 1.
				for(; NameExists(name + "_" + i.ToString()); i++);
				postfix = i.ToString();
			}

			// If this is the first object which will use the ObjectId described in the Max 
			// property, then there is no postfix needed. For example DO (instead of DO_0) 
			// on the PLC name tab. 
			if ( postfix == "0" && ovIni.GetMax(objectId) <= 1 )
				return ovIni.GetDefaultObjectName(objectId);

			return ovIni.GetDefaultObjectName(objectId) + "_" + postfix;
		}
	}
}
