using System;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Evberen.Utility.Settings;

namespace Evberen.Utility.MultiLanguage
{
	/// <summary>
	/// Multilanguage-Manager
	/// Singleton-Pattern.
	/// </summary>
	///
	public sealed class MultiLanguageManager 
	{
		/// <summary>
		/// Event-Methode
		/// </summary>
		public event EventHandler languageChanged;

		/// <param name="mode">Defines, with which method BaseName will be determined</param>
	    public enum BaseNameMode {FullName, Type};
		/// <summary>
		/// Init runs once, inside the lock. instance is assigned first, so a call back into
		/// Instance from within Init on the same thread gets the still-initialising object.
		/// </summary>
		public static MultiLanguageManager Instance
		{
			get
			{
				lock(syncRoot)
				{
					if (instance == null)
					{
						instance = new MultiLanguageManager();
						instance.Init();
					}
				}

				return instance;
			}
		}
		private static MultiLanguageManager instance = null;
		private static Object syncRoot = new Object();
		/// <summary>
		/// Resources are expected as "&lt;baseName&gt;.ML_String", with one set per supported
		/// culture.
		/// </summary>
		private static string resourcename = "ML_String";
		private static Assembly baseAssembly = null;

        /// <summary>
        /// possible languages are stored in this hashtable (language-culture IETF RFC 3066)
        /// </summary>
		private Hashtable possiblelanguages = new Hashtable();

        /// <summary>
        /// Languages, that are checked and found in a resourcesfile of the executing file
        /// </summary>
		private Hashtable languages = new Hashtable();

        /// <summary>
        /// Registered Controls...
        /// </summary>
		private Hashtable controls = new Hashtable();
		
		/// <summary>
		/// Strings mit ResourceManagern der geladenen Assemblys
		/// </summary>
		private Hashtable loadedresourcemanager = new Hashtable();

        /// <summary>
        /// active language at the time
        /// </summary>
		private CultureInfo activeLanguage = null;

        /// <summary>
        /// mode, which is used to determine the BaseName
        /// </summary>
        private static BaseNameMode getBaseNameMode;
		/// <summary>
		/// Set this before the first Instance access, because Init and later assembly loads read
		/// it. Defaults to FullName.
		/// </summary>
		public static BaseNameMode GetBaseNameMode
		{
			get
			{
				return getBaseNameMode;
			}
			set
			{
				getBaseNameMode = value;
			}
		}

		private Hashtable notFoundCtrlUrls = new Hashtable();
		private Hashtable notFoundGetStringUrls = new Hashtable();

		private MultiLanguageManager()
		{
		}

		~MultiLanguageManager() 
		{
			MultiLanguageManager dm = instance;
		}

		public void ShowMultiLanguageMonitor()
		{
		}

		/// <summary>
		/// Fill hashtable with the possible languages
		/// </summary>
		private void InitPossibleLanguages()
		{
			// Keys are neutral codes. The Language setter matches only the part before '-', so
			// "de-CH" counts as "de".
			possiblelanguages.Add("en",new CultureInfo("en"));
			possiblelanguages.Add("de",new CultureInfo("de"));
			possiblelanguages.Add("fr",new CultureInfo("fr"));
			possiblelanguages.Add("it",new CultureInfo("it"));
			possiblelanguages.Add("es",new CultureInfo("es"));
		}

		/// <summary>
		/// Assembly, which has base resources
		/// </summary>
		public static System.Reflection.Assembly BaseAssembly
		{
			get
			{
				return baseAssembly;
			}
			set
			{
				baseAssembly = value;
			}
		}

		/// <summary>
		/// Counts dots in string s
		/// </summary>
		private int CountDots(string s)
		{
			if (s == null || s == "")
			{
				return int.MaxValue;
			}

			int i = 0;

			foreach (char c in s)
			{
				if (c == '.')
				{
					i++;
				}
			}
			return i;
		}

		/// <summary>
		/// languages must be filled before Language is set, since the setter falls back on it.
		/// Failures are logged and leave whatever was already set up.
		/// </summary>
		private void Init()
		{
			try
			{
				InitPossibleLanguages();
                // "en" goes in first so the setter's fallback exists even if no resource set is
                // found.
                languages.Add("en", possiblelanguages["en"]);

				BaseAssembly = (BaseAssembly == null ? Assembly.GetEntryAssembly() : BaseAssembly);
				string baseName = GetBaseName(BaseAssembly);
				baseName = GetNamespaceOfTypes(BaseAssembly, baseName);

				ResourceManager rm = new ResourceManager((baseName != string.Empty ? baseName + "." + resourcename : resourcename), BaseAssembly);
				foreach (DictionaryEntry de in possiblelanguages)
				{
					// tryParents is false, so a culture counts only with its own resource set, not
					// one inherited from the neutral resources.
					if (rm.GetResourceSet((CultureInfo)de.Value, true, false) != null)
					{
						try 
						{
							// Adding "en" again throws on the duplicate key; the catch keeps the
							// loop going.
							languages.Add(de.Key, de.Value);
						} 
						catch(Exception) 
						{
					
						}
					}
				}
				
				string savedLang;
				try
				{
					savedLang = SettingsManager.UserFile.Get("multilanguage", "language",(string)null);
					if (savedLang == null)
					{
						// Neutral part of the UI culture, e.g. "de-CH" gives "de". An unsupported
						// code yields null, which the setter turns into "en".
						string lang = System.Threading.Thread.CurrentThread.CurrentUICulture.Name.Split('-')[0];
						CultureInfo value = (CultureInfo)GetLanguages()[lang];
						Language = value;
					}
					else
					{
						CultureInfo value = (CultureInfo)GetLanguages()[savedLang];
						Language = value;
					}
				}
				catch (Exception)
				{
					string lang = System.Threading.Thread.CurrentThread.CurrentUICulture.Name.Split('-')[0];
					CultureInfo value = (CultureInfo)GetLanguages()[lang];
					Language = value;
				}
			}
			catch (Exception ex)
			{
				Logger.ErrorLog.WriteError(ex);
			}
		}
		/// <summary>
		/// returns the used language
		/// </summary>
		public CultureInfo Language
		{
			get
			{
				if(activeLanguage!=null)
				{
					return activeLanguage;
				}
				return Thread.CurrentThread.CurrentUICulture;
			}
			set
			{
				// Null or unsupported values become "en". A regional culture with a supported
				// neutral part is kept as given.
				if (value == null)
				{
					value = (CultureInfo)languages["en"];
				}
				if (!languages.ContainsKey(value.Name.Split('-')[0]))
				{
					value = (CultureInfo)languages["en"];
				}
				try
				{
					// Only the calling thread's UI culture changes. An exception in a later step
					// skips the rest, but activeLanguage stays changed.
					activeLanguage = value;
					System.Threading.Thread.CurrentThread.CurrentUICulture = value;
					
					SettingsManager.UserFile.Set("multilanguage", "language", Language.Name);
					
					// Refreshing before the event lets handlers see the new texts.
					RefreshControls();
					
					//inform languagechanged-listener
					if(languageChanged!=null)
					{
						languageChanged(this,EventArgs.Empty);
					}
				}
				catch(Exception err)
				{
					Evberen.Utility.Logger.ErrorLog.WriteError(err);
				}
			}

		}

		/// <summary>
		/// returns languages
		/// </summary>
		/// <returns>languages</returns>
		public Hashtable GetLanguages()
		{
			return languages;
		}

		private string GetNamespaceOfTypes(Assembly ba, string baseName)
		{
			if(!baseName.StartsWith("Evberen."))
			{
				string namespaceOfTypes = "";
				Type[] types = ba.GetTypes();
				foreach(Type t in types)
				{
					// Keeps the Evberen namespace with the fewest dots. The empty start value
					// counts as int.MaxValue, so the first match replaces it, and ties keep the
					// earlier type.
					if(t.Namespace != null && t.Namespace.StartsWith("Evberen.") && CountDots(t.Namespace)<CountDots(namespaceOfTypes))
					{
						namespaceOfTypes = t.Namespace;
					}
				}
				string bakNamespaceOfTypes = namespaceOfTypes;
				string[] resources = ba.GetManifestResourceNames();
				while(true)
				{
					foreach(string res in resources)
					{
						if(res == namespaceOfTypes + "." + resourcename + ".resources")
						{
							return namespaceOfTypes;
						}
					}
					int i = CountDots(namespaceOfTypes);
					i = (CountDots(namespaceOfTypes)==int.MaxValue? 0 : i);
					switch (i)
					{
						case (0):
							break; 
						case int.MaxValue:
							break; 
						default: 
							// Drops the last segment and retries: "Evberen.App.Forms", then
							// "Evberen.App", then "Evberen".
							namespaceOfTypes = namespaceOfTypes.Substring(0, namespaceOfTypes.LastIndexOf('.'));
							continue; 
					}
					break;
				}
				// Nothing matched, so this returns the unshortened namespace, or baseName if no
				// Evberen type exists.
				return (bakNamespaceOfTypes.Trim() != string.Empty ? bakNamespaceOfTypes : baseName);
			}
			else
			{
				// An exact "<baseName>.ML_String.resources" wins.
				string[] resources = ba.GetManifestResourceNames();
				foreach(string res in resources)
				{
					if(res == baseName + "." + resourcename + ".resources")
					{
						return baseName;
					}
				}
			
				//else find resource with the right namespace
				foreach(string res in resources)
				{
                    // Otherwise the first name containing ML_String gives the prefix before it,
                    // e.g. "Evberen.Tools.ML_String.resources" gives "Evberen.Tools".
                    if (res.IndexOf(resourcename) != -1)
					{
                        return res.Substring(0,res.IndexOf(resourcename) - 1);
					}
				}
			
				return baseName;
			}
		}

		/// <summary>
		/// returns base name, that is used to determine, which resource files 
		/// belong to the actual program
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns></returns>
		private string GetBaseName(System.Reflection.Assembly assembly)
		{
			switch(getBaseNameMode)
			{
				case BaseNameMode.Type:
					return (assembly.GetTypes()[0].Namespace).Split('.')[0];
				case BaseNameMode.FullName:
				default:
					// FullName mode takes the simple assembly name, the text before the first
					// comma.
					return (assembly.FullName).Split(',')[0];
			}
		}

		/// <summary>
		/// loads a assembly resource manager
		/// </summary>
		private void LoadAssemblyResourceManager(string assname, System.Type type)
		{
			try
			{
				// The ResourceManager constructor does not check that the resources exist; a
				// missing set only shows when GetString throws.
				Assembly ass = type.Assembly;
                string baseName = GetBaseName(ass);
                baseName = GetNamespaceOfTypes(ass, baseName);

                ResourceManager rm = new ResourceManager((baseName != string.Empty ? (baseName + "." + resourcename) : resourcename), ass);
				if (rm != null)
				{
					loadedresourcemanager.Add(assname, rm);
					if (assname != baseName)
					{
						// Also stored under baseName. If another assembly already claimed that
						// key, this Add throws and is logged, and the entry under assname is kept.
						loadedresourcemanager.Add(baseName, rm);
					}
				}
				else
				{
					throw new Exception("ResourceManager can't be loaded");
				}
			}
			catch (Exception ex)
			{
				Logger.ErrorLog.WriteError(ex, "LoadAssemblyResourceManager: " + assname + "." + resourcename + ":");
			}
		}

		/// <summary>
		/// Searches for the ParentControl
		/// </summary>
		/// <param name="ctrl"></param>
		/// <returns></returns>
		private Control GetParent(Control ctrl )
		{
			if(ctrl is IMultiLanguageCommandBarControl)
			{
				ctrl = ((IMultiLanguageCommandBarControl)ctrl).Parent;
			}
			else if(ctrl is IMultiLanguageCommandBarManager)
			{
				ctrl = ((IMultiLanguageCommandBarManager)ctrl).Parent;
			}
			else if(ctrl is IMultiLanguageCommandBarItem)
			{
				ctrl = ((IMultiLanguageCommandBarItem)ctrl).Parent;
			}		
			else
			{
				ctrl = ctrl.Parent;
			}
			return ctrl;
		}

		/// <summary>
		/// Searches for the Root Parent controls that has Interface IMultiLanguageRoot
		/// </summary>
		/// <param name="ctrl"></param>
		/// <returns></returns>
		private Control GetIMultiLanguageRootControl(Control ctrl)
		{
			// Starts from the parent, so ctrl is returned only if it has no parent. Without a root
			// or Form ancestor, the topmost ancestor is returned.
			while(GetParent(ctrl) != null)
			{
				ctrl = GetParent(ctrl);
				if(ctrl is IMultiLanguageRoot || ctrl is Form)
				{
					return ctrl;
				}
			}
			return ctrl;
		}


		/// <summary>
		/// Registers a control
		/// </summary>
		/// <param name="ctrl"></param>
		public void RegisterControl(Control ctrl)
		{		
			// The lock is re-entrant, and registering children calls back into this method. Each
			// child resolves its own root again.
			lock(this)
			{
				try
				{
					Control baseCtrl = GetIMultiLanguageRootControl(ctrl);
                    // Resources come from the root control's assembly, not from ctrl's.
                    string assname = (baseCtrl).GetType().Assembly.FullName.Split(',')[0];					
					if (!loadedresourcemanager.ContainsKey(assname))
					{
						LoadAssemblyResourceManager(assname, (baseCtrl).GetType());
					}
					RegisterControlEx(ctrl, baseCtrl, assname);
				}
				catch (Exception ex)
				{
					Logger.ErrorLog.WriteError(ex);
				}
			}
		}

		/// <summary>
		/// If the root's assembly lacks url, each base type of the root up to the first System type
		/// is tried. url is rewritten per type and passed back as the registration key. Returns
		/// null if none has it.
		/// </summary>
		private string GetAssemblyNameContainsUrl(string assname, ref string url, Control baseCtrl)
		{
			ResourceManager rm = (ResourceManager)loadedresourcemanager[assname];
			string s = rm.GetString(url, Language);

			//url was not found in resource files => check alternate to find it
			if (s == null)
			{
				System.Type type = (baseCtrl).GetType().BaseType;

				while(!type.Namespace.StartsWith("System"))
				{
                    string assname2 = type.Assembly.FullName.Split(',')[0];
					if (!loadedresourcemanager.ContainsKey(assname2))
					{
						LoadAssemblyResourceManager(assname2, type);
					}
					rm = (ResourceManager)loadedresourcemanager[assname2];
					try
					{
						// The first two segments are replaced, e.g. "A.B.MainForm.ok" with base
						// type A.C.BaseForm becomes "A.C.BaseForm.MainForm.ok".
						url = type.Namespace + "." + type.Name + url.Substring(url.IndexOf('.', url.IndexOf('.') + 1)); 
					}
					catch(Exception)
					{
						// A url with fewer than two dots makes Substring throw; the type's
						// namespace and name are then used alone.
						url = type.Namespace + "." + type.Name;
					}
					s = rm.GetString(url, Language); 
					//if control was found
					if (s != null)
					{
						return assname2;
					}
					//else go on
					type = type.BaseType;
				}
				return null;
			}
			return assname;
		}

		/// <summary>
		/// Registers a control
		/// </summary>
		/// <param name="ctrl"></param>
		private void RegisterControlEx(Control ctrl, Control baseCtrl, string assname)
		{
			// UnRegisterControlEx must build the url the same way, or the key will not match.
			string url = "";
			if(ctrl is IMultiLanguageCommandBarItem)
			{
				url = GetMenuItemBaseUrl((IMultiLanguageCommandBarItem)ctrl);
			}
			else
			{
				url = GetBaseUrl(ctrl) + ctrl.Name;
			}
			
			//take key and url, which belongs together
			assname = GetAssemblyNameContainsUrl(assname, ref url, baseCtrl);
			
			//if assembly exists then add control
			if (assname != null)
			{				
				//cache value
				string key = (assname + ":" + url);
				// A key can hold several controls, and a control registered twice is listed twice.
				ArrayList controlArray = null;
				if (controls.ContainsKey(key))
				{
					controlArray = (ArrayList)controls[key];
				}
				else
				{
					controlArray = new ArrayList();
					controls.Add(key, controlArray);
				}
				controlArray.Add(ctrl);
				SetControlResourceString((ResourceManager)loadedresourcemanager[assname], ctrl, url);
			}
			
			//register child-controls
			if(ctrl is IMultiLanguageCommandBarManager)
			{
				// Children are registered even if ctrl had no string. An exception above skips
				// this whole subtree, and RegisterControl logs it.
				IMultiLanguageCommandBarManager menu =  (IMultiLanguageCommandBarManager) ctrl;
				foreach (Control item in menu.CommandBars)
				{
					RegisterControl(item);
				}
			}
			else if(ctrl is IMultiLanguageCommandBarMenu)
			{
				IMultiLanguageCommandBarMenu menu =  (IMultiLanguageCommandBarMenu) ctrl;
				foreach (Control item in menu.Items)
				{
					RegisterControl(item);
				}
			}
			else
			{
				foreach (Control child in ctrl.Controls)
				{
					if (child != null) 
					{
						RegisterControl(child);
					}
				}
			}
		}

		/// <summary>
		/// Removes a control from the observable list
		/// </summary>
		/// <param name="ctrl"></param>
		public void UnRegisterControl(Control ctrl)
		{
			lock(this)
			{
				try
				{
					Control baseCtrl = GetIMultiLanguageRootControl(ctrl);
                    string assname = (baseCtrl).GetType().Assembly.FullName.Split(',')[0];		
					if (assname != null)
					{
						UnRegisterControlEx(ctrl, baseCtrl, assname);
					}
				}
				catch (Exception ex)
				{
					Logger.ErrorLog.WriteError(ex);
				}
			}
		}

		/// <summary>
		/// The key is recomputed from the current parent chain, so a control moved or detached
		/// since registration is not removed.
		/// </summary>
		private void UnRegisterControlEx(Control ctrl, Control baseCtrl, string assname)
		{
			string url = "";
			if(ctrl is IMultiLanguageCommandBarItem)
			{
				url = GetMenuItemBaseUrl((IMultiLanguageCommandBarItem)ctrl);
			}
			else
			{
				url = GetBaseUrl(ctrl) + ctrl.Name;
			}
			
			//take key and url, which belongs together
			assname = GetAssemblyNameContainsUrl(assname, ref url, baseCtrl);
			
			//if assembly exists then remove control
			if(assname != null)
			{
				//cache value
				string key = (assname + ":" + url);
				ArrayList controlArray = null;
				if (controls.ContainsKey(key))
				{
					controlArray = (ArrayList)controls[key];
					// Only the first occurrence is removed. Empty lists are dropped so UrlCount
					// counts only keys that still have controls.
					controlArray.Remove(ctrl);
					if (controlArray.Count == 0)
					{
						controls.Remove(key);
					}
				}
			}			
			
			//unregister child-controls
			if(ctrl is IMultiLanguageCommandBarManager)
			{
				IMultiLanguageCommandBarManager menu =  (IMultiLanguageCommandBarManager) ctrl;
				foreach (Control item in menu.CommandBars)
				{
					UnRegisterControl(item);
				}
			}
			else if(ctrl is IMultiLanguageCommandBarMenu)
			{
				IMultiLanguageCommandBarMenu menu =  (IMultiLanguageCommandBarMenu) ctrl;
				foreach (Control item in menu.Items)
				{
					UnRegisterControl(item);
				}
			}
			else
			{
				foreach (Control child in ctrl.Controls)
				{
					if (child != null) 
					{
						UnRegisterControl(child);
					}
				}
			}
		}

		/// <summary>
		/// get url, when no iml found
		/// </summary>
		/// <param name="ctrl"></param>
		/// <returns></returns>
		private string GetBaseUrl(Control ctrl)
		{
			// Ancestor type names under the root's namespace, e.g. a button in a Panel on
			// Evberen.App.MainForm gives "Evberen.App.MainForm.Panel.". A control without a
			// parent gives its own namespace plus a dot.
			string url = "";
			if (GetParent(ctrl) == null)
			{
				return ctrl.GetType().Namespace + ".";
			}
			else
			{
				while (GetParent(ctrl) != null)
				{
					ctrl = GetParent(ctrl);
					url = ctrl.GetType().Name + "." + url;
					if(ctrl is IMultiLanguageRoot || ctrl is Form )
					{
						url = ctrl.GetType().Namespace + "." + url;
						break;
					}
				}
			}
			return url;
		}

		/// <summary>
		/// refresh controls cache
		/// </summary>
		private void RefreshControls()
		{
			IDictionaryEnumerator enumer = controls.GetEnumerator();
			while (enumer.MoveNext())
			{
                string key = (string)enumer.Key;
				
				// Keys are "assname:url" and are split at the first colon.
				int index = key.IndexOf(':');
				string assname = key.Substring(0, index);
				key = key.Substring(index+1);

				SetControlsResourceString((ResourceManager)loadedresourcemanager[assname], (ArrayList)enumer.Value, key);
			}
		}

		/// <summary>
		/// sets controls resource string
		/// </summary>
		/// <param name="resman"></param>
		/// <param name="ctrl"></param>
		/// <param name="url"></param>
		private void SetControlsResourceString(ResourceManager resman, ArrayList ctrls, string url)
		{
			try
			{
				// One lookup serves all controls of the key. A missing string leaves their texts
				// unchanged, and one failing control does not stop the others.
				string resString = resman.GetString(url, Language);
				if (resString != null)
				{
					foreach (Control ctrl in ctrls)
					{
						try
						{
							ctrl.Text = Convert2NextLine(resString);
						}
						catch (Exception ex)
						{
							Logger.ErrorLog.WriteError(ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.ErrorLog.WriteError(ex);
			}
		}

		/// <summary>
		/// sets controls resource string
		/// </summary>
		/// <param name="resman"></param>
		/// <param name="ctrl"></param>
		/// <param name="url"></param>
		private void SetControlResourceString(ResourceManager resman, Control ctrl, string url)
		{
			try
			{
				string resString = resman.GetString(url, Language);
				if (resString != null)
				{
					try
					{
						ctrl.Text = Convert2NextLine(resString);
					}
					catch (Exception ex)
					{
						Logger.ErrorLog.WriteError(ex);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.ErrorLog.WriteError(ex);
			}
		}

		/// <summary>
		/// If string contains text \r\n or \n it has to be converted to a visible next line
		/// </summary>
		/// <param name="original">original string</param>
		/// <returns>converted string</returns>
		private static string Convert2NextLine(string original)
		{
			if (original != null)
			{
				string newString = original;
				// Literal "\r\n" is handled first; otherwise its "\n" part would be converted and
				// leave a literal "\r".
				newString = newString.Replace(@"\r\n", "\r\n");
				newString = newString.Replace(@"\n", "\r\n");
				return newString;
			}
			else 
			{
				return null;
			}
		}


        /// <summary>
        /// Gest a string that belongs to a String ID (using this resource to find resource)
        /// </summary>
        /// <param name="user">object that use this function (needed to determine the resource)</param>
        /// <param name="stringid">ID of string</param>
        /// <returns>resource string</returns>
		public string GetResourceString(object user, string stringid)
		{
			return GetResourceString(user.GetType(), stringid);     
		}	

        /// <summary>
        /// Gest a string that belongs to a String ID (using this resource to find resource)
        /// </summary>
        /// <param name="user">object that use this function (needed to determine the resource)</param>
        /// <param name="stringid">ID of string</param>
        /// <param name="defaultValue">returning value if string was not available</param>
        /// <returns>resource string</returns>
        public string GetResourceString(object user, string stringid, string defaultValue)
        {
            return GetResourceString(user.GetType(), stringid, defaultValue);
        }	

		/// <summary>
		/// Gest a string that belongs to a String ID 
		/// (using this resource to find resource)
		/// </summary>
		/// <param name="userType">type that uses this resource (needed to determine the resource)</param>
		/// <param name="stringid">ID of string</param>
		/// <param name="defaultValue">returning value if string was not available</param>
		/// <returns>resource string</returns>
		public string GetResourceString(Type userType, string stringid, string defaultValue)
        {
            string s = GetResourceString(userType, stringid);
            if (s == null)
            {
                return defaultValue;
            }
            return s;
        }

		/// <summary>
		/// Gest a string that belongs to a String ID 
		/// (using this resource to find resource)
		/// </summary>
		/// <param name="userType">type that uses this resource (needed to determine the resource)</param>
		/// <param name="stringid">ID of string</param>
		/// <returns>resource string</returns>
		public string GetResourceString(Type userType, string stringid)
		{
			// Tries "Namespace.TypeName.stringid" for userType and then each base type, stopping
			// at a System namespace. Errors on one level are logged and the walk continues.
			// Returns null if not found.
			string url = "";
			string resString = null;
			string assname = "";
			Type type = userType;

			try
			{
				while (type != null)
				{
					if (type.Namespace.StartsWith("System"))
					{
						break;
					}
					try
					{
						url = type.Namespace + "." + type.Name + "." + stringid;
						// Without a colon, url stays whole. Otherwise only the text after the
						// first colon is looked up, e.g. stringid "X:caption" gives "caption".
						int index = url.IndexOf(':');
                        assname = type.Assembly.FullName.Split(',')[0];
						url = url.Substring(index + 1);
						if (!loadedresourcemanager.ContainsKey(assname))
						{
							LoadAssemblyResourceManager(assname, type);
						}
						ResourceManager rm = (ResourceManager)loadedresourcemanager[assname];
						resString = rm.GetString(url, Language);
						if (resString != null)
						{
							try
							{
								resString = Convert2NextLine(resString);
							}
							catch (Exception ex)
							{ 
								Logger.ErrorLog.WriteError(ex);
							}
							break;
						}
					}
					catch (Exception ex)
					{ 
						// no problem, because we have only partial url's that might 
						// not exist
						Logger.ErrorLog.WriteError(ex);
					}
					type = type.BaseType;
				}
			}
			catch (Exception ex)
			{ 
				Logger.ErrorLog.WriteError(ex, "Url: " + url); 
			}
			return resString;
		}

		/// <summary>
		/// Menu Item Url is determined by reqursive calling of GetBaseMenu...
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		private string GetMenuItemBaseUrl(IMultiLanguageCommandBarItem item)
		{
			// Joins item names from the outermost item, e.g. "File.Open", then prefixes the host's
			// namespace and control Name, not its type name as GetBaseUrl does. Errors keep the
			// names collected so far.
			string url = item.Name;
			Control ctrl = null;

			try
			{
				while (item.Parent != null)
				{
					if (item.Parent is IMultiLanguageCommandBarItem) 
					{
						item = (IMultiLanguageCommandBarItem) item.Parent;
						url = item.Name + "." + url;
					}
					else
					{
						ctrl = GetParent((Control)item);
						break;
					}
				}
			}
			catch (Exception)
			{
			}

			if (item is IMultiLanguageCommandBarControl)
			{
				IMultiLanguageCommandBarControl mlmenu = (IMultiLanguageCommandBarControl) item;
				url = mlmenu.Parent.GetType().Namespace + "." + mlmenu.Parent.Name
					+ "." + url;
			}
			else if (ctrl != null)
			{
				Control c = ctrl;
				url = c.GetType().Namespace + "."
					+ c.Name + "."
					+ url;
			}
			return url;
		}

		/// <summary>
		/// Number of registered controls
		/// </summary>
		public int GetControlCount
		{
			get
			{
				int nro = 0;
				IDictionaryEnumerator enumer = controls.GetEnumerator();
				while (enumer.MoveNext())
				{
					nro += ((ArrayList)enumer.Value).Count;
				}
				return nro;
			}
		}
		/// <summary>
		/// Number of registered urls
		/// </summary>
		public int UrlCount
		{
			get
			{
				return controls.Count;
			}
		}

		/// <summary>
		/// Returns all unique urls as hashtable
		/// </summary>
		public Hashtable AllUrls
		{
			get
			{
				Hashtable array = new Hashtable(controls.Count);
				IDictionaryEnumerator enumer = controls.GetEnumerator();
				while (enumer.MoveNext())
				{
					if (!array.Contains(enumer.Key))
					{
						array.Add(enumer.Key, null);
					}
				}
				return array;
			}
		}

		/// <summary>
		/// Get ctrl urls that resource string was not found
		/// </summary>
		public Hashtable NotFoundCtrlUrls
		{
			get
			{
				return notFoundCtrlUrls;
			}
		}

		/// <summary>
		/// Get GetResourceString urls that resource string was not found
		/// </summary>
		public Hashtable NotFoundGetResourceStringUrls
		{
			get
			{
				return notFoundGetStringUrls;
			}
		}

		/// <summary>
		/// refreshes menu especial for windows xp visual styles bug
		/// </summary>
		/// <param name="menu"></param>
		public void RefreshMenu(IMultiLanguageMenu menu)
		{
			// Items that are not IMultiLanguageMenu are skipped along with their sub-items. Each
			// Url is looked up as a string ID of menu.ResourceControl, and the text changes only
			// when a string is found.
			for (int i = 0; i < menu.MenuItems.Count; i++)
			{
				
				try
				{
					IMultiLanguageMenu item = menu.MenuItems[i] as IMultiLanguageMenu;
					if (item == null)
					{
						continue;
					}
					string resourceString = GetResourceString(menu.ResourceControl, item.Url);
					if (resourceString != null)
					{
						item.Text = resourceString;
					}
					RefreshMenu(item);
				}
				catch(Exception ex)
				{
					Logger.ErrorLog.WriteError(ex, "No MLMenuItem.");
					continue;
				}
			}
		}
	}
} // end namespace
