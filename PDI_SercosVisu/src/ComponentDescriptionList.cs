using System;
using System.Collections;

namespace PDI_SercosVisu.SercosVisu
{
    /// <summary>
    /// ComponentDescriptionList ( List of ComponentDescription)
    /// </summary>
    [Serializable()]
    public class ComponentDescriptionList : ICollection
    {
        /// <summary>
        /// Component Description List
        /// </summary>
        public ArrayList ComponentDescriptions;

        /// <summary>
        /// Component Desciption List Name
        /// </summary>
        public string CollectionName;

        /// <summary>
        /// Constructor of the ComponentDescriptionList
        /// </summary>
        public ComponentDescriptionList()
        {
            // The list is created at once, so Add, Count and enumeration work even before anything
            // has been loaded.
            ComponentDescriptions = new ArrayList();
        }

        /// <summary>
        /// Adds a ComponentDescription to the list
        /// </summary>
        /// <param name="newComponentDescription"></param>
        public void Add(ComponentDescription newComponentDescription)
        {
            ComponentDescriptions.Add(newComponentDescription);
        }

        /// <summary>
        /// Returns the ComponentDescription for a specific ComponentCategory and 
        /// a specific type of device or connection
        /// </summary>
        /// <param name="componentCategory"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public ComponentDescription getComponentDescription(string componentCategory, int type)
        {
            // The first entry that matches wins, so when two descriptions share a category and
            // type the earlier one added is returned.
            foreach (ComponentDescription comp in ComponentDescriptions)
            {
                // A description whose ComponentCategory is still null throws here, because Equals
                // is called on it.
                if (comp.ComponentCategory.Equals(componentCategory))
                {
                    // The key to compare depends on the category: ConnectionType for connections,
                    // DeviceType for devices, DrawingType for device drawings.
                    if (comp.ComponentCategory.Equals("Connection"))
                    {
                        if (comp.ConnectionType == type)
                            return comp;
                    }
                    else if (comp.ComponentCategory.Equals("Device"))
                    {
                        if (comp.DeviceType == type)
                            return comp;
                    }
                    else if (comp.ComponentCategory.Equals("Device_Drawing"))
                    {
                        if (comp.DrawingType == type)
                            return comp;
                    }
                    else if (comp.ComponentCategory.Equals("Label"))
                    {
                        // Labels are not keyed by type, so the first label description is returned
                        // whatever type is asked for.
                        return comp;
                    }
                }
            }
            // When nothing matches the caller still gets a usable 50 x 50 blank device with type 0
            // instead of null, so callers need no null check but cannot tell a miss from a hit
            // except by type 0.
            ComponentDescription desc = new ComponentDescription("STDDevice", 50, 50, "icon_200_blank.png", 2, "Blue");
            desc.DeviceType = 0;
            desc.ConnectionType = 0;
            return desc;
        }

        /// <summary>
        /// Propagates the startup path to all Components of the collection
        /// if the Iconfile property is unequal null
        /// </summary>
        /// <param name="app"></param>
        public void setApplicationStartupPath(string app)
        {
            foreach (ComponentDescription comp in this.ComponentDescriptions)
            {
                // Every entry gets the path, including those without an icon file; the icon
                // helpers check Iconfile themselves.
                comp.setApplictionStartupPath(app);
            }
        }

        #region Properties
        /// <summary>
        /// prpoperty for the indexer
        /// </summary>
        public ComponentDescription this[int index]
        {
            get
            {
                // The cast throws if an object of another type was put straight into the public
                // ArrayList.
                return (ComponentDescription)ComponentDescriptions[index];
            }
        }
        #endregion

        #region Interface ICollection
        /// <summary>
        /// Interface ICollection
        /// 
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Interface ICollection
        /// 
        /// </summary>
        public int Count
        {
            get
            {
                return ComponentDescriptions.Count;
            }
        }

        /// <summary>
        /// Interface ICollection
        /// 
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public void CopyTo(System.Array array, int index)
        {
            this.ComponentDescriptions.CopyTo(array, index);
        }

        /// <summary>
        /// Interface ICollection
        /// 
        /// </summary>
        public object SyncRoot
        {
            get
            {
                // The list itself is the lock object; IsSynchronized is false, so callers must
                // lock on it themselves.
                return this;
            }
        }

        /// <summary>
        /// Interface ICollection
        /// 
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return this.ComponentDescriptions.GetEnumerator();
        }

        #endregion
    }
}
