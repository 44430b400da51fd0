/*
 * Collects the controllers known to a CoreEntry into an XML document and writes it to disk.
 * Refresh starts listening, re-sends a refresh command about once a second until the timeout,
 * stops listening, and then rebuilds the document from the archive. Save writes the document from
 * the last rebuild. Before the first Refresh the document contains only an empty ControllerList
 * element.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Evberen.Netmanage.Core.Commands
{
    #region Using

    using System.IO;

    using Evberen.Netmanage.Core.Controller;
    using Evberen.Netmanage.Core.Controller.Defines;
    #endregion

    public class ControllerXmlList
    {
        #region Fields

        private CoreEntry coreEntry;
        /// <summary>
        /// Result document, replaced on every rebuild.
        /// </summary>
        private XmlDocument resultXmlDocument;

        #endregion
        public ControllerXmlList( CoreEntry coreEntry )
        {
            if( coreEntry == null )
            {
                throw new ArgumentException( "'coreEntry' may not be null." );
            }
            this.coreEntry = coreEntry;
            this.InitializeResultXmlDocument();
        }

        /// <summary>
        /// Blocks the calling thread for the whole timeout and pumps Windows Forms messages through
        /// Application.DoEvents meanwhile. With a 5 s timeout the command runs once at the start
        /// and then about four more times, at roughly 1, 2, 3 and 4 s.
        /// </summary>
        public void Refresh( TimeSpan timeout )
        {
            INetmanageCommand refreshCommunicationCommand = new RefreshCommunicationCommand();
            this.coreEntry.StartListening();
            refreshCommunicationCommand.Execute();

            TimeSpan refreshPeriod = TimeSpan.FromMilliseconds( 1000 );
            DateTime start = DateTime.Now;
            DateTime nextPeriod = start + refreshPeriod;
            DateTime end = start + timeout;

            while( DateTime.Now < end )
            {
                Application.DoEvents();
                if( DateTime.Now > nextPeriod )
                {
                    refreshCommunicationCommand.Execute();
                    // The next deadline advances from the previous one, not from the current time,
                    // so a late loop pass does not shift the one-second rhythm.
                    nextPeriod += refreshPeriod;
                }
            }
            // The document is rebuilt only after listening stops, so it shows the archive as it
            // stands at the end of the refresh.
            this.coreEntry.StopListening();
            this.CreateResultXmlDocument();
        }

        /// <summary>
        /// Creates the target folder if it is missing, then overwrites the file at path with the
        /// current document.
        /// </summary>
        public void Save( string path )
        {
            if( string.IsNullOrEmpty( path ) == true )
            {
                throw new ArgumentException( "'path' may not be 'null' or empty" );
            }
            string directoryName = Path.GetDirectoryName( path );
            if( Directory.Exists( directoryName ) == false )
            {
                Directory.CreateDirectory( directoryName );
            }
            this.resultXmlDocument.Save( path );
        }

        private void InitializeResultXmlDocument()
        {
            this.resultXmlDocument = new XmlDocument();
            // Fixed skeleton. CreateResultXmlDocument finds the list element through the path
            // Netmanage/ControllerList, so these element names must stay in step with that path.
            this.resultXmlDocument.LoadXml( @"<?xml version=""1.0"" encoding=""utf-8"" ?>
<Netmanage Version=""1.0.0.0"">
<ControllerList>
</ControllerList>
</Netmanage>" );
        }

        private void CreateResultXmlDocument()
        {
            // Starting from a fresh skeleton drops the controllers added by any earlier Refresh.
            this.InitializeResultXmlDocument();

            ControllerDefinition controllerDefinition = new ControllerDefinition();
            ControllerDataCollection controllerCollection = this.coreEntry.ControllersDataArchive.Data;
            XmlNode controllerList = this.resultXmlDocument.SelectSingleNode( "Netmanage/ControllerList" );
            
            foreach( ControllerData controller in controllerCollection )
            {
                XmlNode controllerNode = this.resultXmlDocument.CreateElement( "Controller" );

                int i = 0;
                foreach( string value in controller.Values )
                {
                    // Any exception while building one attribute is swallowed, for example an
                    // invalid XML name from CreateAttribute, and that value is left out of the
                    // node.
                    try
                    {
                        if( i < controllerDefinition.ColumnHeaderDefinitions.Length == false )
                        {
                            continue;
                        }
                        ControllerDefinition.ColumnHeader columnHeaderDefinition = controllerDefinition.ColumnHeaderDefinitions[i++];
                        string attributeName = columnHeaderDefinition.Name;
                        XmlAttribute attributeValue = this.resultXmlDocument.CreateAttribute( attributeName );
                        attributeValue.InnerText = value;
                        controllerNode.Attributes.Append( attributeValue );
                    }
                    catch
                    {
                    }
                }
                controllerList.AppendChild( controllerNode );
            }
        }
    }
}
