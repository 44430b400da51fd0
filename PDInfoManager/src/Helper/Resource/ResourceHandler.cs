/*
 * Chooses between loose files in an external directory and manifest resources embedded in an
 * assembly, either for one named item or for a whole listing. A resource name is the resource
 * directory prefix, a dot and the file name. When both sources hold the same item, names are
 * compared without regard to case.
 */
#region Using

using System;
using System.Collections;
using System.IO;
using System.Reflection;

#endregion Using

namespace PDInfoManager.Helper.Resource
{
	using File = System.IO.File;

	public class ResourceHandler
	{
		public ResourceHandler()
		{
		}

		/// <param name="directoryPathA">A = external</param>
		/// <param name="assemblyB">B = internal</param>
		public static Stream GetReadableStream(string directoryPathA, Assembly assemblyB, string resourceDirectoryPathB, string searchName, bool preferResource)
		{
			// File first: an existing directoryPathA\searchName is opened; otherwise the resource
			// is returned, which is null when the assembly has none of that name.
			if (preferResource == false)
				if (File.Exists(directoryPathA + @"\" + searchName))
					return new FileStream(directoryPathA + @"\" + searchName, FileMode.Open, FileAccess.Read);
				else
					return assemblyB.GetManifestResourceStream(resourceDirectoryPathB + "." + searchName);
			else
			{
				// Resource first, then the file, then null.
				Stream retVal = assemblyB.GetManifestResourceStream(resourceDirectoryPathB + "." + searchName);
				if (retVal != null) return retVal;
				else if (retVal == null && File.Exists(directoryPathA + @"\" + searchName))
					return new FileStream(directoryPathA + @"\" + searchName, FileMode.Open, FileAccess.Read);
				else
					return null;
			}
		}

		/// <param name="directoryPathA">Name of external directory</param>
		/// <param name="assemblyB">Assembly which includes resources</param>
		/// <param name="resourceDirectoryPathB">Name of resource directory</param>
		/// <param name="preferResource">true = resource wins, false = file wins</param>
		/// <returns>Key = filename, Value = bool true for resource or false for file</returns>
		public static Hashtable GetAllFilesAndFilterDuplicates(string directoryPathA, Assembly assemblyB, string resourceDirectoryPathB, bool preferResource)
		{
			Hashtable files = new Hashtable(20);

			// The external directory is optional; without it only the resources count.
			if (directoryPathA != null && Directory.Exists(directoryPathA))
			{
				string[] fileNames = Directory.GetFiles(directoryPathA);
				if (fileNames != null)
					foreach (string fileName in fileNames)
					{
						// Keys are uppercased file names, so Logo.png and LOGO.PNG count as one
						// entry.
						string simpleFileName = fileName.Substring(fileName.LastIndexOf(@"\") + 1);
						string uCaseSimpleFileName = simpleFileName.ToUpper();
						if (files.ContainsKey(uCaseSimpleFileName) == false)
						{
							PathEntry pathEntry = new PathEntry();

							pathEntry.path = fileName;
							pathEntry.isResource = false;
							files.Add(uCaseSimpleFileName, pathEntry);
						}
					}
			}

			if (assemblyB != null)
			{
				string[] resourceNames = assemblyB.GetManifestResourceNames();
				if (resourceNames != null)
				{
					int resourceDirectoryPathLength = resourceDirectoryPathB.Length;
					ArrayList filteredResources = new ArrayList(resourceNames.Length);

					// The +1 skips the dot after the prefix. Splitting with an empty separator
					// array splits on whitespace, so only names whose remainder holds no
					// whitespace pass. Dots are not checked, so Prefix.Sub.a.txt yields Sub.a.txt.
					foreach (string resourceName in resourceNames)
						if (resourceName.StartsWith(resourceDirectoryPathB) && resourceName.Substring(resourceDirectoryPathLength + 1).Split(new char[0]).Length == 1)
							filteredResources.Add(resourceName);

					foreach (string filteredResource in filteredResources)
					{
						string onlyFileName = filteredResource.Substring(resourceDirectoryPathLength + 1);
						string uCaseOnlyFileName = onlyFileName.ToUpper();

						// On a name clash, a resource replaces the file only when preferResource
						// is true. With the file Logo.png and the resource App.Res.LOGO.png, true
						// keeps the resource and false keeps the file.
						if (files.ContainsKey(uCaseOnlyFileName))
						{
							if (preferResource)
								files.Remove(uCaseOnlyFileName);
						}

						if (files.ContainsKey(uCaseOnlyFileName) == false)
						{
							PathEntry pathEntry = new PathEntry();

							pathEntry.path = filteredResource;
							pathEntry.isResource = true;
							files.Add(uCaseOnlyFileName, pathEntry);
						}
					}
				}
			}
			// The result is keyed by full file path or full resource name, with true marking a
			// resource.
			Hashtable retVal = new Hashtable(files.Count);

			foreach (PathEntry pathEntry in files.Values)
				retVal.Add(pathEntry.path, pathEntry.isResource);

			return retVal;
		}

		/// <summary>
		/// Keeps path and kind together while duplicates are filtered by uppercased name.
		/// </summary>
		class PathEntry
		{
			public PathEntry()
			{
			}

			public string path = null;
			public bool isResource = false;
		}
	}
}
