/*
 * Shows a toolbar of favorites, where each favorite is a named list of controller IDs shown as a
 * check box after a fixed "New Favorite" button and a separator. Checking a favorite raises
 * FilterChanged with that favorite's IDs. filterListCollection is the model: RefreshButtons
 * rebuilds the check boxes from it and RefreshTooltips writes each favorite's caption text, so
 * every edit to the model is followed by those calls. Which favorite is selected exists only in
 * the check boxes' IsChecked state, read and written through SelectedFilter, whose setter ends in
 * PerformFilter. Per-favorite menus from GetMenuItems carry the target Filter in each item's Tag
 * for the click handlers, and FromXml and ToXml load and save the favorites.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Evberen.Controls.CommandBar;
using Evberen.Controls.Resources;
using Evberen.Netmanage.Core;
using Evberen.Netmanage.Core.Controller;
using Evberen.Utility.Misc;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Netmanage.Controls.CommandBar
{
	/// <summary>
	/// Keeps the favorites model and the toolbar check boxes in step. Item positions 0 and 1 are
	/// fixed, and every favorite button sits at position 2 or later, an offset that both
	/// RefreshButtons and RefreshTooltips rely on.
	/// </summary>
	public class CtrlFavoriteCommandBar : CommandBarControl
    {
        /// <summary>
        /// Number of placeholder favorites InitFilter creates when no XML has been loaded; with 1
        /// the bar starts with a single favorite named "Favorite 0".
        /// </summary>
        private const int DEFAULT_COUNT_FILTERS = 1;

        #region Filter

        /// <summary>
        /// One favorite: a name, kept unique by the create and rename dialogs, plus an ArrayList of
        /// Element entries.
        /// </summary>
        internal class Filter
        {
            public string Name;
            /// <summary>
            /// Holds Filter.Element objects; the loops and casts that read it assume no other type.
            /// </summary>
            public ArrayList IdCollection = new ArrayList();

            /// <summary>
            /// One controller in a favorite. ID is what PerformFilter reports and what ToXml writes
            /// as the name attribute; Description is cached display text shown in the caption.
            /// </summary>
            internal class Element
            {
                public string ID;
                public string Description;
            }
        }

        #endregion //Filter

        #region Declarations

        /// <summary>
        /// Receives the combined controller IDs of the checked favorite and whether any favorite is
        /// checked; an empty list with true means a checked favorite that holds no controllers.
        /// </summary>
        public delegate void ControllerFilterHandler(ArrayList filterList, bool filterIsEnabled);

        private Evberen.Netmanage.Core.Controller.IControllerList controllerList;
        private CoreEntry coreEntry;

        /// <summary>
        /// Read only by InitFilter; FromXml overwrites it with the number of loaded favorites.
        /// </summary>
        private int countFilters = CtrlFavoriteCommandBar.DEFAULT_COUNT_FILTERS;
        /// <summary>
        /// Backing delegate for FilterChanged; null while nobody is subscribed, which PerformFilter
        /// checks before raising.
        /// </summary>
        private ControllerFilterHandler ControllerFilterEvent;
        private IMultiLanguageCommandBarButton newFavoriteButton;
        private ArrayList filterListCollection = new ArrayList();
        /// <summary>
        /// Item last right-clicked, stored by button_RClick and read by ContextMenu_Popup when the
        /// menu opens.
        /// </summary>
        private CommandBarItem lastCommandBarItem = null;
        /// <summary>
        /// Snapshot of the controller that the Add and Remove menu items act on. GetMenuItems
        /// refreshes it when a menu is built, so a click uses the controller selected when the menu
        /// was built, not when the item was clicked.
        /// </summary>
        private Controller currentController = null;

        #endregion

        public CtrlFavoriteCommandBar(CommandBarManager commandBarManager)
            : this(commandBarManager, null)
        {
        }

        /// <summary>
        /// Construction order matters: the New Favorite button must land at index 0 and the
        /// separator at index 1 before RefreshButtons runs, since that method deletes and adds
        /// items only from index 2 on.
        /// </summary>
        public CtrlFavoriteCommandBar(CommandBarManager commandBarManager, IControllerList controllerList)
            : base(commandBarManager, CommandBarStyle.ToolBar)
        {
            this.controllerList = controllerList;

            // New Favorites
            this.newFavoriteButton = Items.AddButton("NewFavorite", DefaultImages16.AddToFavorites, "&New Favorite ...", new EventHandler(this.mnuFavouritesNew_Click));
            ((CommandBarButton)this.newFavoriteButton).RightClick += new EventHandler(this.button_RClick);

            Items.AddSeparator();

            // Seeds the model with countFilters placeholders so the first RefreshButtons has
            // buttons to create.
            this.InitFilter();

            // filter buttons
            this.RefreshButtons();

            // Subscribes to the shared language manager so the New Favorite text follows language
            // switches; RefreshLanguage then sets the initial text.
            MultiLanguageManager.Instance.languageChanged += new EventHandler(OnLanguageChanged);
            this.RefreshLanguage();
        }

        /// <summary>
        /// coreEntry is assigned after the chained constructor has already built the buttons, so
        /// captions at construction use the stored descriptions; archive lookups start with the
        /// next RefreshTooltips.
        /// </summary>
        public CtrlFavoriteCommandBar(CommandBarManager commandBarManager, IControllerList controllerList, CoreEntry coreEntry)
            : this(commandBarManager, controllerList)
        {
            this.coreEntry = coreEntry;
        }


        private void RefreshLanguage()
        {
            ((CommandBarButton)this.newFavoriteButton).Text = MultiLanguageManager.Instance.GetResourceString(this, "mnuFavoritesNew");
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; returns the first match or null.
        /// </summary>
        private Filter GetFilter(string name)
        {
            foreach (Filter temp in this.filterListCollection)
                if (temp.Name == name) return temp;
            return null;
        }

        /// <summary>
        /// Same search as GetFilter but returns whether a match exists. It is also handed to
        /// UserInput as the name check for new and renamed favorites.
        /// </summary>
        private bool FilterExists(string name)
        {
            foreach (Filter temp in this.filterListCollection)
                if (temp.Name == name) return true;
            return false;
        }

        /// <summary>
        /// Builds the first free default name by appending 1, 2, 3 and so on to the localized
        /// prefix. With prefix P and favorites P1 and P2 present, it returns P3.
        /// </summary>
        private string GetNextNewFavoritename()
        {
            string prefix = MultiLanguageManager.Instance.GetResourceString(this, "msg_DefaultFavoriteName");
            for (int i = 1; i <= Int32.MaxValue; i++)
            {
                string name = prefix + i.ToString();
                if (!this.FilterExists(name))
                    return name;
            }
            return prefix;
        }

        /// <summary>
        /// Joins the controller's Controller, IP_Address and ProjectName values with " / ". This
        /// text becomes the Element description shown in captions.
        /// </summary>
        private string GetControllerToolTip(Controller controller)
        {
            return controller["Controller"] + " / " + controller["IP_Address"] + " / " + controller["ProjectName"];
        }

        /// <summary>
        /// Rename variant that asks through FrmUserField, centered on the mouse pointer and
        /// prefilled with the current name.
        /// </summary>
        private void RenameFilter_SmallBox(Filter filter)
        {
            Point p = this.PointToClient(Cursor.Position);

            FrmUserField frmUserField = new FrmUserField();
            frmUserField.Left = Cursor.Position.X - frmUserField.Width / 2;
            frmUserField.Top = Cursor.Position.Y - frmUserField.Height / 2;
            frmUserField.Text = "Filtername";
            frmUserField.Value = filter.Name;

            if (frmUserField.ShowDialog(this) == DialogResult.OK)
            {
                string newName = frmUserField.Value;
                // Any favorite already carrying the typed name, including this one when the name
                // is left unchanged, stops the rename with a message.
                foreach (Filter f in this.filterListCollection)
                {
                    if (f.Name == newName)
                    {
                        MessageBox.Show("Keine doppelten Filter-Namen verwenden");
                        return;
                    }
                }

                filter.Name = newName;
                this.RefreshButtons();
                this.RefreshTooltips();
            }
            frmUserField.Dispose();
        }

        /// <summary>
        /// Asks through UserInput for a new name, with FilterExists as the name check; the
        /// suggested default is the next free default name, not the current name. A null answer
        /// leaves the favorite unchanged.
        /// </summary>
        private void RenameFilter(Filter filter)
        {
            string name = UserInput.GetAndCheckUserName(
                MultiLanguageManager.Instance.GetResourceString(this, "msg_RenameFavoriteTitle"),
                MultiLanguageManager.Instance.GetResourceString(this, "msg_RenameFavoriteQuestion"),
                this.GetNextNewFavoritename(),
                new UserInput.NameCheckHandler(this.FilterExists));
            if (name == null)
                return;

            // SelectedFilter reads names through the buttons' Tag, which already holds the new
            // name, so a checked favorite stays checked through the rebuild.
            filter.Name = name;
            this.RefreshButtons();
            this.RefreshTooltips();
        }

        /// <summary>
        /// Collects the IDs of every checked favorite in item order and raises FilterChanged; with
        /// nothing checked it sends an empty list and false. IDs are appended as found, so two
        /// checked favorites sharing a controller would report it twice.
        /// </summary>
        private void PerformFilter()
        {
            ArrayList idCollection = new ArrayList();
            bool filterIsEnabled = false;

            foreach (CommandBarItem control in Items)
            {
                if (control is CommandBarCheckBox && ((CommandBarCheckBox)control).IsChecked)
                {
                    filterIsEnabled = true;
                    Filter filter = control.Tag as Filter;
                    if (filter != null)
                    {
                        foreach (Filter.Element element in filter.IdCollection)
                        {
                            idCollection.Add(element.ID);
                        }
                    }//if
                }//if
            }
            // Listeners get a newly built list on every call, whether or not the set of IDs
            // changed.
            if (this.ControllerFilterEvent != null)
                this.ControllerFilterEvent(idCollection, filterIsEnabled);
        }

        /// <summary>
        /// Builds each favorite's caption: the name and, when it has controllers, a blank line
        /// followed by one numbered line per controller. When coreEntry is set, each description is
        /// first refreshed from the controller archive; IDs the archive does not know keep their
        /// stored description.
        /// </summary>
        private void RefreshTooltips()
        {
            // Favorite buttons start at item index 2, after the New Favorite button and separator,
            // and follow filterListCollection order.
            int i = 2;
            foreach (Filter filter in this.filterListCollection)
            {
                string strTooltip = filter.Name + "   ";
                if (filter.IdCollection.Count > 0)
                    strTooltip += "\n\n";

                for (int pos = 0; pos < filter.IdCollection.Count; pos++)
                {
                    if (this.coreEntry != null)
                    {
                        Filter.Element element = filter.IdCollection[pos] as Filter.Element;
                        ControllerData cdataTemp = this.coreEntry.ControllersDataArchive.GetControllerData(element.ID);
                        if (cdataTemp != null)
                        {
                            Controller tempCtrl = new Controller(cdataTemp);
                            ((Filter.Element)filter.IdCollection[pos]).Description = GetControllerToolTip(tempCtrl);
                        }
                    }
                    string temp = "[" + (pos + 1).ToString() + "] " + ((Filter.Element)filter.IdCollection[pos]).Description;
                    strTooltip = strTooltip + temp + "\n";
                }
                // Drops the last character: the trailing newline, or, when the favorite is empty,
                // the last of the three spaces. For name A with one controller described X, the
                // result is "A   \n\n[1] X".
                strTooltip = strTooltip.Substring(0, strTooltip.Length - 1);  //entfernt das "\n" am Ende
                // Skips favorites that have no button yet, which happens between a model change
                // and the next RefreshButtons.
                if (i < this.Items.Count)
                    this.Items[i].Text = strTooltip;
                i++;
            }

        }

        /// <summary>
        /// Replaces all favorites with countFilters empty ones named "Favorite 0", "Favorite 1" and
        /// so on.
        /// </summary>
        private void InitFilter()
        {
            this.filterListCollection.Clear();
            for (int i = 0; i < this.countFilters; i++)
            {
                //DEFINE EACH FILTER COMPLETELY
                string strFilterName = "Favorite " + i.ToString();

                Filter filter = new Filter();
                filter.Name = strFilterName;

                this.filterListCollection.Add(filter);
            }
        }

        /// <summary>
        /// Indexes 0 to 3 get their own numbered 16-pixel images; any later favorite shares the
        /// generic one.
        /// </summary>
        private static Image GetFavouriteImage16(int index)
        {
            switch (index)
            {
                case 0:  return DefaultImages16.Favorites1;
                case 1:  return DefaultImages16.Favorites2;
                case 2:  return DefaultImages16.Favorites3;
                case 3:  return DefaultImages16.Favorites4;
                default: return DefaultImages16.Favorites;
            }
        }

        /// <summary>
        /// 24-pixel counterpart of GetFavouriteImage16, using the same index mapping.
        /// </summary>
        private static Image GetFavouriteImage24(int index)
        {
            switch (index)
            {
                case 0:  return Evberen.Controls.Resources.DefaultImages24.Favorites1;
                case 1:  return Evberen.Controls.Resources.DefaultImages24.Favorites2;
                case 2:  return Evberen.Controls.Resources.DefaultImages24.Favorites3;
                case 3:  return Evberen.Controls.Resources.DefaultImages24.Favorites4;
                default: return Evberen.Controls.Resources.DefaultImages24.Favorites;
            }
        }

        /// <summary>
        /// Rebuilds every favorite check box from filterListCollection and then rewrites the
        /// captions.
        /// </summary>
        private void RefreshButtons()
        {
            // Read before the buttons are removed, because selection exists only in their
            // IsChecked state. It is restored by name afterwards, so a deleted favorite leaves
            // nothing checked.
            string selectedFilter = this.SelectedFilter;

            // delete existing buttons
            foreach (CommandBarItem control in Items)
            {
                // Detaches every handler before removal so discarded check boxes no longer call
                // back into this bar.
                if (control is CommandBarCheckBox)
                {
                    control.Click -= new EventHandler(this.button_Click);
                    control.DragDrop -= new DragEventHandler(this.button_DragDrop);
                    control.DragEnter -= new DragEventHandler(this.button_DragEnter);
                    ((CommandBarCheckBox)control).MouseLeftButtonUp -= new EventHandler(this.button_MouseLeftButtonUp);
                    ((CommandBarCheckBox)control).MouseRightButtonUp -= new EventHandler(this.button_MouseRightButtonUp);
                    ((CommandBarCheckBox)control).MouseMove -= new EventHandler(this.button_MouseMove);
                    ((CommandBarCheckBox)control).RightClick -= new EventHandler(this.button_RClick);
                }
            }

            // Count is captured first because it shrinks on each removal; removing at index 2 that
            // many minus two times clears everything after the separator.
            int countItems = Items.Count;
            for (int i = 2; i < countItems; i++)
                Items.RemoveAt(2); //Because positions #0 and 1 are for Add and the seperator

            // add new buttons
            int index = 0;
            foreach (Filter filter in this.filterListCollection)
            {
                Image buttonImage = CtrlFavoriteCommandBar.GetFavouriteImage16(index);
                // The caption starts as the favorite name; RefreshTooltips replaces it with the
                // full text at the end.
                CommandBarCheckBox button = new CommandBarCheckBox("", buttonImage, filter.Name);
                button.IsChecked = filter.Name == selectedFilter;
                button.Click += new EventHandler(this.button_Click);
                button.AllowDrop = true;
                button.DragDrop += new DragEventHandler(this.button_DragDrop);
                button.DragEnter += new DragEventHandler(this.button_DragEnter);
                button.MouseLeftButtonUp += new EventHandler(this.button_MouseLeftButtonUp);
                button.MouseRightButtonUp += new EventHandler(this.button_MouseRightButtonUp);
                button.MouseMove += new EventHandler(this.button_MouseMove);
                button.RightClick += new EventHandler(this.button_RClick);
                // Tag links the button to its Filter; SelectedFilter, PerformFilter and the click
                // handlers read it back.
                button.Tag = filter;
                Items.Add(button);
                index++;
            }

            RefreshTooltips();
        }

        /// <summary>
        /// Appends the controller to each favorite with that name unless its ID is already there,
        /// in which case it returns at once without touching captions. An unknown name changes
        /// nothing. Buttons are not rebuilt and FilterChanged is not raised.
        /// </summary>
        public void AddFilter(string filterName, Evberen.Netmanage.Core.Controller.Controller controller)
        {
            string controllerId = controller.Id;
            // Lock on the collection, also taken by RemoveFilterID and
            // mnuFavouritesRemoveAll_Click.
            lock (this.filterListCollection)
            {
                foreach (Filter temp in this.filterListCollection)
                {
                    if (temp.Name == filterName)
                    {
                        foreach (Filter.Element filterElement in temp.IdCollection)
                        {
                            if (controllerId == filterElement.ID)
                                return;
                        }

                        Filter.Element newElement = new Filter.Element();
                        newElement.ID = controllerId;
                        newElement.Description = GetControllerToolTip(controller);
                        temp.IdCollection.Add(newElement);
                    }//if
                }//foreach
            }//lock

            this.RefreshTooltips();
        }

        /// <summary>
        /// Removes the first element with the given ID from the first favorite with that name; a
        /// missing name or ID changes nothing. Refreshing captions and notifying listeners is left
        /// to the caller, as mnuFavouritesRemove_Click does.
        /// </summary>
        public void RemoveFilterID(string filterName, string ID)
        {
            lock (this.filterListCollection)
            {
                foreach (Filter temp in this.filterListCollection)
                {
                    if (temp.Name == filterName)
                    {
                        //check if elem already exists
                        int idx = -1;
                        for (int i = 0; i < temp.IdCollection.Count && idx == -1; i++)
                        {
                            if (((Filter.Element)temp.IdCollection[i]).ID == ID)
                                idx = i;
                        }//for

                        if (idx != -1)
                            temp.IdCollection.RemoveAt(idx);

                        return;
                    }//if
                }//foreach
            }//lock
        }

        /// <summary>
        /// Builds a menu version of the bar: the New Favorite entry, a separator when favorites
        /// exist, then one submenu per favorite filled by GetMenuItems. The returned collection
        /// holds these top-level items in that order.
        /// </summary>
        public ICollection GetMenu()
        {
            ArrayList menuItemCollection = new ArrayList();
            IMultiLanguageCommandBarMenu main = new CommandBarMenu();
            main.Items.AddButton("NewFavorite", DefaultImages16.AddToFavorites, MultiLanguageManager.Instance.GetResourceString(this, "mnuFavoritesNew"), new EventHandler(this.mnuFavouritesNew_Click));

            if (this.filterListCollection.Count > 0)
                main.Items.AddSeparator();

            // Copied before the submenus are added, so each submenu is appended exactly once, in
            // the loop below.
            foreach (CommandBarItem item in main.Items)
            {
                menuItemCollection.Add(item);
            }

            int index = 0;
            foreach (Filter filter in this.filterListCollection)
            {
                string caption = filter.Name;
                Image buttonImage = CtrlFavoriteCommandBar.GetFavouriteImage16(index);

                IMultiLanguageCommandBarMenu submenu = main.Items.AddMenu(caption, buttonImage, caption, null);
                // Each GetMenuItems call also refreshes currentController.
                submenu.Items.AddRange(this.GetMenuItems(filter.Name));

                menuItemCollection.Add(submenu);
                index++;
            }

            return menuItemCollection;
        }

        /// <summary>
        /// Returns the actions for one favorite: Add, Remove and Remove All when a current
        /// controller is known, then Select or Unselect, Rename and Delete. An unknown name gives
        /// an empty collection.
        /// </summary>
        public ICollection GetMenuItems(string name)
        {
            ArrayList menuItemCollection = new ArrayList();
            IMultiLanguageCommandBarMenu root = new CommandBarMenu("", "");

            // Refreshes currentController from the controller list as a side effect. A list with
            // no selection keeps the previous snapshot; no list clears it, which hides the
            // controller actions.
            if (this.controllerList != null)
            {
                Controller c = this.controllerList.SelectedController;
                if (c != null)
                    this.currentController = c.Clone() as Controller;
            }
            else
            {
                this.currentController = null;
            }

            foreach (Filter filter in this.filterListCollection)
            {
                if (filter.Name == name)
                {
                    if (this.currentController != null)
                    {
                        // add current controller
                        CommandBarButton add = (CommandBarButton)root.Items.AddButton("Add", DefaultImages16.AddToFavorites, MultiLanguageManager.Instance.GetResourceString(this, "mnuFavoritesAddController"), new EventHandler(this.mnuFavouritesAdd_Click));

                        // remove current controller
                        CommandBarButton remove = (CommandBarButton)root.Items.AddButton("Remove", DefaultImages16.Cut, MultiLanguageManager.Instance.GetResourceString(this, "mnuFavoritesRemoveController"), new EventHandler(this.mnuFavouritesRemove_Click));

                        // remove all controllers
                        CommandBarButton removeAll = (CommandBarButton)root.Items.AddButton("RemoveAll", DefaultImages16.Delete, MultiLanguageManager.Instance.GetResourceString(this, "mnuFavoritesRemoveAllController"), new EventHandler(this.mnuFavouritesRemoveAll_Click));

                        root.Items.AddSeparator();

                        // Tag tells each shared handler which favorite the item belongs to.
                        add.Tag = filter;
                        remove.Tag = filter;
                        removeAll.Tag = filter;
                    }

                    // select current filter
                    bool filterIsActiv = (filter.Name == this.SelectedFilter);
                    // Caption and check state reflect whether this favorite is the one currently
                    // checked on the bar.
                    string filterCaption = filterIsActiv ? MultiLanguageManager.Instance.GetResourceString(this, "mnuFavoritesUnselectFavorite")
                                                         : MultiLanguageManager.Instance.GetResourceString(this, "mnuFavoritesSelectFavorite");
                    CommandBarCheckBox select = (CommandBarCheckBox)root.Items.AddCheckBox("Select", DefaultImages16.Favorites, filterCaption);
                    select.Click += new EventHandler(this.mnuFavouritesSelect_Click);
                    select.IsChecked = filterIsActiv;
                    select.Tag = filter;

                    // rename filter
                    CommandBarButton rename = (CommandBarButton)root.Items.AddButton("Rename", DefaultImages16.Edit, MultiLanguageManager.Instance.GetResourceString(this, "mnuFavoritesRenameFavorite"), new EventHandler(this.mnuFavouritesRename_Click));
                    // delete filter
                    CommandBarButton delete = (CommandBarButton)root.Items.AddButton("RemoveFavorite", DefaultImages16.Delete, MultiLanguageManager.Instance.GetResourceString(this, "mnuFavoritesRemoveFavorite"), new EventHandler(this.mnuFavouritesDelete_Click));

                    rename.Tag = filter;
                    delete.Tag = filter;
                    break;
                }
            }

            // Items are handed over from the temporary root menu so the caller can place them in
            // its own menu.
            foreach (CommandBarItem item in root.Items)
            {
                menuItemCollection.Add(item);
            }

            return menuItemCollection;
        }

        #region Events

        /// <summary>
        /// Explicit accessors over ControllerFilterEvent. Subscribers are called from PerformFilter
        /// on each selection change, controller removal or favorite deletion.
        /// </summary>
        public event ControllerFilterHandler FilterChanged
        {
            add { this.ControllerFilterEvent += value; }
            remove { this.ControllerFilterEvent -= value; }
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            this.RefreshLanguage();
        }

        /// <summary>
        /// Second step of the right-click flow: when the placeholder menu opens, it is replaced by
        /// a CommandBarContextMenu built from GetMenuItems for the favorite that was clicked. A
        /// right-click on the New Favorite button, which is not a check box, clears the context
        /// menu. Exceptions are caught and dropped.
        /// </summary>
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            try
            {
                // exit if there is no command bar item
                var clickedButton = this.lastCommandBarItem as CommandBarCheckBox;
                if (clickedButton == null)
                {
                    this.ContextMenu = null;
                    return;
                }

                // exit if there is no filter object
                var filter = clickedButton.Tag as Filter;
                if (filter == null)
                    return;

                // create new context menu
                var contextMenu = new CommandBarContextMenu(this);
                contextMenu.Items.AddRange(this.GetMenuItems(filter.Name));
                this.ContextMenu = contextMenu;
            }
            catch
            {
                // exception is intentionally suppressed!
            }
        }

        /// <summary>
        /// Event Handler: Filter button checked/unchecked
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            CommandBarCheckBox button = (CommandBarCheckBox)sender;
            if (button == null)
                return;

            Filter filter = button.Tag as Filter;
            if (filter == null)
                return;

            // Checking makes this the only checked favorite through the setter; unchecking clears
            // all and reports no filter.
            this.SelectedFilter = button.IsChecked ? filter.Name : null;
        }

        private void button_DragDrop(object sender, DragEventArgs e)
        {
        }

        private void button_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void button_MouseMove(object sender, EventArgs e)
        {
            CommandBarCheckBox button = sender as CommandBarCheckBox;
            if (button == null)
                return;
        }

        private void button_MouseLeftButtonUp(object sender, EventArgs e)
        {
        }

        private void button_MouseRightButtonUp(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// First step of the right-click flow: remembers the item and installs an empty ContextMenu
        /// whose Popup handler builds the real menu.
        /// </summary>
        private void button_RClick(object sender, EventArgs e)
        {
            this.lastCommandBarItem = (CommandBarItem)sender;
            this.ContextMenu = new ContextMenu();
            this.ContextMenu.Popup += new EventHandler(this.ContextMenu_Popup);
        }

        /// <summary>
        /// Adds the controller captured when the menu was built, not the one selected at click
        /// time.
        /// </summary>
        private void mnuFavouritesAdd_Click(object sender, EventArgs e)
        {
            CommandBarButton button = sender as CommandBarButton;
            if (button != null && this.currentController != null)
            {
                Filter filter = button.Tag as Filter;
                if (filter != null)
                {
                    this.AddFilter(filter.Name, this.currentController);
                    this.RefreshButtons();
                    this.RefreshTooltips();
                }
            }

        }

        /// <summary>
        /// After removal, PerformFilter sends the shortened ID list if this favorite is checked.
        /// </summary>
        private void mnuFavouritesRemove_Click(object sender, EventArgs e)
        {
            CommandBarButton button = sender as CommandBarButton;
            if (button != null && this.currentController != null)
            {
                Filter filter = button.Tag as Filter;
                if (filter != null)
                {
                    this.RemoveFilterID(filter.Name, this.currentController.Id);
                    this.RefreshButtons();
                    this.RefreshTooltips();
                    this.PerformFilter();
                }
            }
        }

        /// <summary>
        /// Empties every favorite whose name matches the menu item's favorite, then rebuilds the
        /// bar and re-raises the filter while holding the lock.
        /// </summary>
        private void mnuFavouritesRemoveAll_Click(object sender, EventArgs e)
        {
            CommandBarButton button = sender as CommandBarButton;
            if (button == null) return;
            Filter buttonFilter = button.Tag as Filter;

            lock (this.filterListCollection)
            {
                foreach (Filter temp in this.filterListCollection)
                {
                    if (temp.Name == buttonFilter.Name)
                    {
                        temp.IdCollection.Clear();
                        this.RefreshButtons();
                        this.RefreshTooltips();
                        this.PerformFilter();
                    }
                }//foreach
            }//lock
        }

        private void mnuFavouritesRename_Click(object sender, EventArgs e)
        {
            CommandBarButton button = sender as CommandBarButton;
            if (button == null)
                return;

            Filter filter = button.Tag as Filter;
            if (filter == null)
                return;

            this.RenameFilter(filter);
        }

        /// <summary>
        /// Same as a bar button click: the menu check box's state decides between selecting this
        /// favorite and clearing the selection.
        /// </summary>
        private void mnuFavouritesSelect_Click(object sender, EventArgs e)
        {
            CommandBarCheckBox button = sender as CommandBarCheckBox;
            if (button == null)
                return;

            Filter filter = button.Tag as Filter;
            if (filter == null)
                return;

            this.SelectedFilter = button.IsChecked ? filter.Name : null;
        }

        /// <summary>
        /// Asks for confirmation with Cancel as the default button, and any answer but OK returns
        /// at once. After removal the bar is rebuilt; since selection is restored by name, deleting
        /// the checked favorite leaves none checked, and listeners receive an empty list with
        /// false.
        /// </summary>
        private void mnuFavouritesDelete_Click(object sender, EventArgs e)
        {
            CommandBarButton button = sender as CommandBarButton;
            if (button == null)
                return;

            Filter filter = button.Tag as Filter;
            if (filter == null)
                return;

            if (this.FilterExists(filter.Name))
            {
                string message = MultiLanguageManager.Instance.GetResourceString(this, "msg_DeleteFavoriteQuestion");
                string title = MultiLanguageManager.Instance.GetResourceString(this, "msg_DeleteFavorite");
                // The localized question is formatted with the favorite name as its first
                // placeholder.
                DialogResult res = MessageBox.Show(null, string.Format(message, filter.Name), title,
                                                   MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (res != DialogResult.OK) return;

                this.filterListCollection.Remove(filter);
            }

            this.RefreshButtons();
            this.RefreshTooltips();
            this.PerformFilter();
        }

        /// <summary>
        /// Asks for a name, suggesting the next free default name and rejecting existing ones
        /// through FilterExists. The new favorite is appended unchecked and gets the image for its
        /// position.
        /// </summary>
        private void mnuFavouritesNew_Click(object sender, EventArgs e)
        {
            string name = UserInput.GetAndCheckUserName(
                MultiLanguageManager.Instance.GetResourceString(this, "msg_NewFavoriteTitle"),
                MultiLanguageManager.Instance.GetResourceString(this, "msg_NewFavoriteQuestion"),
                this.GetNextNewFavoritename(),
                new UserInput.NameCheckHandler(this.FilterExists));
            if (name == null)
                return;

            Filter filter = new Filter();
            filter.Name = name;
            this.filterListCollection.Add(filter);
            this.RefreshButtons();
            this.RefreshTooltips();
        }

        #endregion Events

        #region Properties

        /// <summary>
        /// Selection is derived, not stored. The getter returns the name of the first checked
        /// favorite button, or null when none is checked or a lookup fails. The setter checks
        /// exactly the buttons whose favorite has that name, or clears all for null, then notifies
        /// listeners and rewrites captions.
        /// </summary>
        public string SelectedFilter
        {
            get
            {
                try
                {
                    foreach (CommandBarItem control in Items)
                    {
                        if (control is CommandBarCheckBox && ((CommandBarCheckBox)control).IsChecked)
                        {
                            return ((Filter)control.Tag).Name;
                        }//if
                    }
                }
                catch
                { // intentionally
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    foreach (CommandBarItem control in Items)
                    {
                        if (control is CommandBarCheckBox)
                        {
                            ((CommandBarCheckBox)control).IsChecked = false;
                        }//if
                    }
                }
                else
                {
                    foreach (CommandBarItem control in Items)
                    {
                        if (control is CommandBarCheckBox)
                        {
                            ((CommandBarCheckBox)control).IsChecked = ((Filter)control.Tag).Name == value;
                        }//if
                    }
                }
                this.PerformFilter();
                this.RefreshTooltips();
            }
        }

        /// <summary>
        /// Lets a caller replace the snapshot; the next GetMenuItems call may overwrite it from the
        /// controller list.
        /// </summary>
        public Controller CurrentController
        {
            get { return this.currentController; }
            set { this.currentController = value; }
        }

        #endregion //Properties

        /// <summary>
        /// Replaces all favorites with the Favorite children of node, in document order. Each id
        /// child becomes an element whose ID and description default to empty strings when absent.
        /// A node with no Favorite children leaves the bar with no favorite buttons.
        /// </summary>
        public void FromXml(XmlNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            XmlNodeList list = node.SelectNodes("Favorite");

            // set count of filters
            this.countFilters = list.Count;

            // create filter objects
            this.filterListCollection.Clear();
            int index = 0;
            foreach (XmlNode favoriteNode in list)
            {
                Filter filter = new Filter();
                // Attributes["name"] returns null when the attribute is missing, so such a
                // Favorite element throws here.
                filter.Name = favoriteNode.Attributes["name"].InnerText;
                foreach (XmlNode xnTemp in favoriteNode.SelectNodes("id"))
                {
                    Filter.Element element = new Filter.Element();
                    element.ID = XmlHelper.GetAttribute(xnTemp, "name", "");
                    element.Description = XmlHelper.GetAttribute(xnTemp, "description", "");
                    filter.IdCollection.Add(element);
                }//foreach ID
                this.filterListCollection.Add(filter);
                index++;
            }//foreach filter names

            // refresh buttons
            this.RefreshButtons();
            this.RefreshTooltips();
        }

        /// <summary>
        /// Writes the reverse of FromXml: a Favorites root with one Favorite per favorite and an id
        /// child per controller, as in &lt;Favorites&gt;&lt;Favorite name="A"&gt;&lt;id name="..."
        /// description="..."/&gt;&lt;/Favorite&gt;&lt;/Favorites&gt;. The node belongs to a new
        /// XmlDocument, so inserting it into another document needs ImportNode.
        /// </summary>
        public XmlNode ToXml()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<Favorites></Favorites>");

            // write filter objects
            foreach (Filter filter in this.filterListCollection)
            {
                XmlNode node = document.CreateElement("Favorite");
                XmlHelper.SetAttribute(document, node, "name", filter.Name);

                foreach (Filter.Element element in filter.IdCollection)
                {
                    XmlNode elementNode = document.CreateElement("id");
                    XmlHelper.SetAttribute(document, elementNode, "name", element.ID);
                    XmlHelper.SetAttribute(document, elementNode, "description", element.Description);
                    node.AppendChild(elementNode);
                }
                document.DocumentElement.AppendChild(node);
            }

            // return document
            return document.DocumentElement;
        }
	}
}
