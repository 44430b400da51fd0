/*
 * Loads controller definitions from an XML document, either a file on disk or a copy embedded in
 * the assembly, and builds type lookups and image lists from it. Each constructor picks a loader,
 * which hands an icon-reading delegate to the shared initialisation. That initialisation first
 * reads three overlay bitmaps. It then turns each Controller element into an entry keyed by TypeID
 * and appends four composed icons per controller in document order. Finally it adds the connection
 * mode icons keyed by ID. Lookups by type ID read the Hashtable afterwards, and name and icon
 * lookups fall back to the entry stored under -1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using System.IO;
using System.Reflection;
using Evberen.Netmanage.Core.Controller.Defines.CoDeSysV3;
using Evberen.Netmanage.Core.Converter;

namespace Evberen.Netmanage.Core.Controller.Defines
{
    public class ControllerInfo
    {
        /// <summary>
        /// Turns an icon path from the XML into a bitmap. One implementation reads files next to
        /// the XML and the other reads manifest resources, so the same parsing code serves both
        /// sources.
        /// </summary>
        private delegate Bitmap GetIconHandler(string path);

        /// <summary>
        /// Set only by the file-path constructor. They stay null when loading from embedded
        /// resources, where paths are matched by file name instead.
        /// </summary>
        private string resourceInformationFilePath;
        private string resourceInformationFileDirectory;

        /// <summary>
        /// One parsed Controller element. Because it is a struct stored in a Hashtable, every read
        /// unboxes a copy.
        /// </summary>
        private struct Controller
        {
            internal int ControllerTypeId;
            internal string Name;
            internal int IconIndex;
            internal string IconPath;
            internal ControllerInfoCoDeSysV3 ControllerInfoCoDeSysV3;
            internal SupportedControllerFeatures SupportedFeatures;
        }

        /// <summary>
        /// Keys are int TypeIDs from the XML and values are boxed Controller structs. The entry
        /// under key -1 is the fallback for unknown types in GetIconIndex and GetControllerName.
        /// </summary>
        private Hashtable controllerCollection;

        /// <summary>
        /// These overlays exist only while InitializeControllerAndIcons runs, which disposes them
        /// once every controller's icons are composed.
        /// </summary>
        private Bitmap opticalOverlay;
        private Bitmap opticalAndAcousticalOverlay;
        private Bitmap removedOverlay;

        private ImageList icons;
        private ImageList connectionModeIcons;

        /// <summary>
        /// Reads the XML and icons embedded in the assembly. Icon paths are reduced to file names,
        /// so their directories do not matter here.
        /// </summary>
        public ControllerInfo()
        {
            controllerCollection = new Hashtable();

            icons = new ImageList();
            connectionModeIcons = new ImageList();

            InitializeFromEmbeddedResources();
        }

        public ControllerInfo(string resourceDefinitionFilePath)
        {
            controllerCollection = new Hashtable();

            icons = new ImageList();
            connectionModeIcons = new ImageList();

            resourceInformationFilePath = resourceDefinitionFilePath;
            resourceInformationFileDirectory = Path.GetDirectoryName(resourceInformationFilePath);
            InitializeFromExternalResources();
        }

        /// <summary>
        /// The order follows Hashtable enumeration, not the order of Controller elements in the
        /// XML.
        /// </summary>
        public int[] ControllerTypeIDs
        {
            get
            {
                int[] typeIDs = new int[controllerCollection.Count];

                int i = 0;
                foreach (int id in controllerCollection.Keys)
                {
                    typeIDs[i] = id;
                    i++;
                }

                return typeIDs;
            }
        }

        /// <summary>
        /// Unknown IDs return the -1 entry's index. If no such entry exists, the indexer yields
        /// null and the unboxing cast throws.
        /// </summary>
        public int GetIconIndex(int controllerTypeId)
        {
            if (controllerCollection.ContainsKey(controllerTypeId))
            {
                Controller controller = (Controller)controllerCollection[controllerTypeId];

                return controller.IconIndex;
            }
            else
            {
                return ((Controller)controllerCollection[-1]).IconIndex;
            }
        }

        /// <summary>
        /// Unknown IDs produce the -1 entry's name with the ID in brackets: a fallback name X and
        /// ID 12 give "X [12]".
        /// </summary>
        public string GetControllerName(int controllerTypeId)
        {
            if (controllerCollection.ContainsKey(controllerTypeId))
            {
                Controller controller = (Controller)controllerCollection[controllerTypeId];

                return controller.Name;
            }
            else
            {
                Controller unknownController = (Controller)controllerCollection[-1];

                return String.Format("{0} [{1}]", unknownController.Name, controllerTypeId);
            }
        }

        /// <summary>
        /// Unlike the name and icon lookups, this one and the next return null for unknown IDs
        /// instead of using the -1 entry.
        /// </summary>
        public ControllerInfoCoDeSysV3 GetControllerInfoCoDeSysV3(int controllerTypeId)
        {
            if (controllerCollection.ContainsKey(controllerTypeId))
                return ((Controller)controllerCollection[controllerTypeId]).ControllerInfoCoDeSysV3;
            return null;
        }

        public SupportedControllerFeatures GetSupportedControllerFeatures(int controllerTypeId)
        {
            if (controllerCollection.ContainsKey(controllerTypeId))
                return ((Controller)controllerCollection[controllerTypeId]).SupportedFeatures;
            return null;
        }

        private void InitializeFromEmbeddedResources()
        {
            string xmlFileName = "Evberen.Netmanage.Core.ExternalResources.Netmanage.Resources.xml";
            Stream xmlStream = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(xmlFileName);

            System.Xml.XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlStream);

            InitializeControllerAndIcons(xmlDoc, new GetIconHandler(GetIconFromEmbeddedResource));
            InitializeConnectionModeIcons(xmlDoc, new GetIconHandler(GetIconFromEmbeddedResource));
        }

        private void InitializeFromExternalResources()
        {
            System.Xml.XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(resourceInformationFilePath);

            InitializeControllerAndIcons(xmlDoc, new GetIconHandler(GetIconFromExternalResource));
            InitializeConnectionModeIcons(xmlDoc, new GetIconHandler(GetIconFromExternalResource));
        }

        /// <summary>
        /// Loads the three overlays first because CreateControllerIcons composes each controller
        /// icon from them inside the loop. Each Controller element gets its document position as
        /// IconIndex and appends four images, so controller n owns Icons n*4 to n*4+3. For example,
        /// the first element's plain image is at 0 and the third element's removed image is at 11.
        /// </summary>
        private void InitializeControllerAndIcons(System.Xml.XmlDocument xmlDoc, GetIconHandler getIcon)
        {
            string opticalPath = xmlDoc.SelectSingleNode("settings/OverlayIcons/OverlayIcon[@Name='Optical']").InnerText;
            opticalOverlay = getIcon(opticalPath);

            string opticalAndAcousticalPath = xmlDoc.SelectSingleNode("settings/OverlayIcons/OverlayIcon[@Name='OpticalAndAcoustical']").InnerText;
            opticalAndAcousticalOverlay = getIcon(opticalAndAcousticalPath);

            string removePath = xmlDoc.SelectSingleNode("settings/OverlayIcons/OverlayIcon[@Name='Removed']").InnerText;
            removedOverlay = getIcon(removePath);

            int index = 0;
            foreach (XmlNode node in xmlDoc.SelectNodes("settings/Controllers/Controller"))
            {
                Controller controller = new Controller();
                TrialConverter.TryParseInt(node.Attributes["TypeID"].InnerText, out controller.ControllerTypeId);
                controller.Name = node.SelectSingleNode("Name").InnerText;
                controller.ControllerInfoCoDeSysV3 = CreateControllerInfoCoDeSysV3(node);
                // Only the file name of IconPath is stored, while the full text is still passed to
                // getIcon below.
                controller.IconPath = Path.GetFileName(node.SelectSingleNode("IconPath").InnerText);
                controller.IconIndex = index;
                controller.SupportedFeatures = CreateSupportedFeatures(node);

                Bitmap icon = getIcon(node.SelectSingleNode("IconPath").InnerText);
                CreateControllerIcons(icon);

                // A repeated TypeID makes Hashtable.Add throw ArgumentException. That ends
                // initialisation after this controller's four icons were already added.
                controllerCollection.Add(controller.ControllerTypeId, controller);

                index++;
            }

            // Disposed here, so CreateControllerIcons cannot compose further icons after
            // initialisation.
            opticalOverlay.Dispose();
            opticalAndAcousticalOverlay.Dispose();
            removedOverlay.Dispose();
        }

        /// <summary>
        /// Returns null when SupportedFeatures is absent. Otherwise the signal and boot mode lists
        /// become empty arrays, never null, when missing. Lists are split on commas without
        /// trimming: "1,2" gives "1" and "2", but "1, 2" keeps the leading space in " 2".
        /// </summary>
        private SupportedControllerFeatures CreateSupportedFeatures(XmlNode controllerNode)
        {
            XmlNode settingsNode = controllerNode.SelectSingleNode("SupportedFeatures");
            if (settingsNode == null)
                return null;

            SupportedControllerFeatures features = new SupportedControllerFeatures();

            XmlNode signalNode = settingsNode.SelectSingleNode("Signal");
            if (signalNode != null && signalNode.Attributes["Modes"] != null)
            {
                features.SignalModes = signalNode.Attributes["Modes"].InnerText.Split(',');
            }
            if (features.SignalModes == null)
                features.SignalModes = new string[0];

            XmlNode ethernetAdapterNode = settingsNode.SelectSingleNode("EthernetAdapter");
            if (ethernetAdapterNode != null && ethernetAdapterNode.Attributes["BootModes"] != null)
            {
                features.EthernetAdapterBootModes = ethernetAdapterNode.Attributes["BootModes"].InnerText.Split(',');
            }
            if (features.EthernetAdapterBootModes == null)
                features.EthernetAdapterBootModes = new string[0];

            XmlNode setNodeNameNode = settingsNode.SelectSingleNode("SetNodeName");
            if (setNodeNameNode != null)
            {
                // bool.Parse accepts only true or false, in any case, and throws on other text.
                // Without the element, SetNodeName keeps its default.
                features.SetNodeName = bool.Parse(setNodeNameNode.InnerText);
            }

            return features;
        }

        /// <summary>
        /// Returns null when the controller has no ControllerInfoCoDeSysV3 element. Each attribute
        /// is optional, and an absent or unparsable Type or VersionMask leaves that property at its
        /// default.
        /// </summary>
        private ControllerInfoCoDeSysV3 CreateControllerInfoCoDeSysV3(XmlNode controllerNode)
        {
            XmlNode codesysNode = controllerNode.SelectSingleNode("ControllerInfoCoDeSysV3");
            if (codesysNode == null)
                return null;

            ControllerInfoCoDeSysV3 codesysInfo = new ControllerInfoCoDeSysV3();

            int typeId;
            if (codesysNode.Attributes["Type"] != null && int.TryParse(codesysNode.Attributes["Type"].InnerText, out typeId))
            {
                codesysInfo.Type = typeId;
            }
            if (codesysNode.Attributes["ID"] != null)
            {
                codesysInfo.ID = codesysNode.Attributes["ID"].InnerText;
            }
            int versionMask;
            if (codesysNode.Attributes["VersionMask"] != null && TrialConverter.TryParseInt(codesysNode.Attributes["VersionMask"].InnerText, out versionMask))
            {
                codesysInfo.VersionMask = versionMask;
            }

            // Rules are created only when ScanRules exists, so CoDeSysV3Rules otherwise stays at
            // whatever ControllerInfoCoDeSysV3 initialises it to.
            XmlNode rulesNode = codesysNode.SelectSingleNode("ScanRules");
            if (rulesNode != null)
            {
                codesysInfo.CoDeSysV3Rules = new CoDeSysV3Rules();
                if (rulesNode.Attributes["AllowCallCommunicationServicesVersionRanges"] != null)
                {
                    codesysInfo.CoDeSysV3Rules.AllowCallCommunicationServicesVersionRanges = GetVersionRangesFromAttributeNode(rulesNode.Attributes["AllowCallCommunicationServicesVersionRanges"]);
                }
            }

            return codesysInfo;
        }

        /// <summary>
        /// Parses comma-separated min-max pairs, so "3.5-3.5.10,4.0-4.2" yields two ranges. An item
        /// without a hyphen fails at x[1], and a malformed version throws from Version.Parse;
        /// either aborts the whole load.
        /// </summary>
        private System.Collections.Generic.IEnumerable<VersionRange> GetVersionRangesFromAttributeNode(XmlAttribute xmlAttribute)
        {
            System.Collections.Generic.IList<VersionRange> versionRanges = new System.Collections.Generic.List<VersionRange>();

            string[] versionRanges_Raw = xmlAttribute.InnerText.Split(',');
            foreach (var versionRangeString in versionRanges_Raw)
            {
                var x = versionRangeString.Split('-');
                versionRanges.Add(new VersionRange()
                {
                    MinVersion = Version.Parse(x[0]),
                    MaxVersion = Version.Parse(x[1]),
                });
            }

            return versionRanges;
        }

        /// <summary>
        /// Images are keyed by the ID attribute as text, so ID 2 becomes key "2". A missing or
        /// non-numeric ID throws and aborts the load.
        /// </summary>
        private void InitializeConnectionModeIcons(System.Xml.XmlDocument xmlDoc, GetIconHandler getIcon)
        {
            foreach (XmlNode node in xmlDoc.SelectNodes("settings/ConnectionModes/ConnectionMode"))
            {
                Bitmap icon = getIcon(node.SelectSingleNode("IconPath").InnerText);

                int id = int.Parse(node.Attributes["ID"].InnerText);
                ConnectionModeIcons.Images.Add(id.ToString(), icon);
            }
        }

        /// <summary>
        /// Relative paths resolve against the XML file's directory, and GetFullPath normalises
        /// segments such as "..".
        /// </summary>
        private Bitmap GetIconFromExternalResource(string path)
        {
            string bitmapPath = Path.GetFullPath(Path.Combine(resourceInformationFileDirectory, path));

            return (Bitmap)Image.FromFile(bitmapPath);
        }

        /// <summary>
        /// GetResourceStream returns null for a name with no matching resource, and
        /// Image.FromStream then fails, aborting initialisation.
        /// </summary>
        private Bitmap GetIconFromEmbeddedResource(string path)
        {
            Stream stream = GetResourceStream(path);

            return (Bitmap)Image.FromStream(stream);
        }

        private string GetRootedPath(string path)
        {
            if (!Path.IsPathRooted(path))
                path = Path.Combine(resourceInformationFileDirectory, path);
            return path;
        }

        /// <summary>
        /// Directories in the path are dropped, so "Icons/a.bmp" is looked up as
        /// Evberen.Netmanage.Core.ExternalResources.a.bmp.
        /// </summary>
        private Stream GetResourceStream(string path)
        {
            string resourceName = "Evberen.Netmanage.Core.ExternalResources." + Path.GetFileName(path);
            return System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName);
        }

        /// <summary>
        /// The order of the adds fixes each slot in a controller's block of four: 0 plain, 1
        /// optical, 2 optical and acoustical, 3 removed. This matches the signal states and the
        /// DELETABLE override in ControllerDefinition.ControllerImageIndex. Overlay pixels equal to
        /// fully transparent black (ARGB 0,0,0,0) are left out.
        /// </summary>
        private void CreateControllerIcons(Bitmap sourceIcon)
        {
            Color additionalTransparentColor = Color.FromArgb(0, 0, 0, 0);

            Bitmap opticalBitmap = Copy(sourceIcon, opticalOverlay, additionalTransparentColor);
            Bitmap opticalAndAcousticalBitmap = Copy(sourceIcon, opticalAndAcousticalOverlay, additionalTransparentColor);
            Bitmap removedBitmap = Copy(sourceIcon, removedOverlay, additionalTransparentColor);

            icons.Images.Add(sourceIcon);
            icons.Images.Add(opticalBitmap);
            icons.Images.Add(opticalAndAcousticalBitmap);
            icons.Images.Add(removedBitmap);
        }

        /// <summary>
        /// Clones the source and paints over it every overlay pixel that differs from the given
        /// colour. Nothing is blended, so a half-transparent overlay pixel replaces the icon pixel
        /// outright. The loops walk the source's size, so an overlay smaller than the source makes
        /// GetPixel throw.
        /// </summary>
        private Bitmap Copy(Bitmap source, Bitmap additional, Color additionalTransparentColor)
        {
            Bitmap newIcon = (Bitmap)source.Clone();

            for (int x = 0; x < source.Width; x++)
            {
                for (int y = 0; y < source.Height; y++)
                {
                    Color pixelColor = additional.GetPixel(x, y);

                    if (pixelColor != additionalTransparentColor)
                        newIcon.SetPixel(x, y, pixelColor);
                }
            }

            return newIcon;
        }

        public ImageList Icons
        {
            get { return icons; }
        }

        public ImageList ConnectionModeIcons
        {
            get { return connectionModeIcons; }
        }
    }
}
