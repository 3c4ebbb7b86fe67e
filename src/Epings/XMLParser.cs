using System;
using System.Collections.Generic;

namespace Epings
{
    using System.Windows.Forms;

    /// <summary>	Xml parser class	</summary>
    public class XMLParser
    {
        /// <summary>	A super string that contains the filepath to the stored xml	</summary>
        private string                          m_xmlFileLoaded;

        /// <summary>	A list describing the data contained in the xml	</summary>
        private List<XMLFileDataObject>         m_dataList;

		/// <summary>
		/// Initializes a new instance of the XMLParser class.
		/// </summary>
        public XMLParser()
        {
            m_xmlFileLoaded = String.Empty;
            m_dataList = new List<XMLFileDataObject>();
        }

        /// <summary>
        /// Clears the parser.
        /// </summary>
        public void ClearParser()
        {
            m_xmlFileLoaded = String.Empty;
            m_dataList.Clear();
            // The old list is cleared and then replaced, so any reference handed out earlier ends
            // up empty.
            m_dataList = new List<XMLFileDataObject>();
        }

        /// <summary>
        /// Gets the number of objects.
        /// </summary>
        /// <returns> The number of objects.	</returns>
        public int GetNumberOfObjects()
        {
            return m_dataList.Count;
        }

        /// <summary>
        /// Gets object by name.
        /// </summary>
        /// <param name="objectName">	The name of the object.	</param>
        /// <returns>	The object by name.	</returns>
        public XMLFileDataObject GetObjectByName(string objectName)
        {
            // Returns the first object with a matching name, or null when none match.
            foreach (XMLFileDataObject objectData in m_dataList)
            {
                if (objectData.GetName() == objectName)
                    return objectData;
            }
            return null;
        }

        /// <summary>
        /// Gets data by name for object.
        /// </summary>
        /// <param name="objectName"> The name of the object.	</param>
        /// <param name="dataName">   Name of the data.	</param>
        /// <returns> The data by name for object.	</returns>
        public object GetDataByNameForObject(string objectName, string dataName)
        {
            foreach (XMLFileDataObject objectData in m_dataList)
            {
                if (objectData.GetName() == objectName)
                    return objectData.GetDataByName(dataName);
            }
            return null;
        }

        /// <summary>
        /// Loads an xml document.
        /// </summary>
        /// <param name="xmlPath">			Full pathname of the XML file.	</param>
        /// <param name="suppressMessageBoxes">	
        /// true to suppress, false to enable the message boxes.	</param>
        /// <returns> true if it succeeds, false if it fails.	</returns>
        public bool LoadXMLDocument(string xmlPath, bool suppressMessageBoxes)
        {
            // The path is recorded even if loading then fails.
            m_xmlFileLoaded = xmlPath;
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, external entities and DTDs referenced by the file are not fetched.
            doc.XmlResolver = null;
            try
            {
                // The path is taken relative to the local app data folder; a rooted xmlPath makes
                // Path.Combine ignore that folder.
                string totalPath = System.IO.Path.Combine(Epings.Core.FolderHelper.GetLocalAppDataEpingsFolder(), xmlPath);
                doc.Load(totalPath);
            }
            catch (Exception e)
            {
                // On failure the message is shown unless suppressed, and existing data is kept as
                // is.
                if( ! suppressMessageBoxes )
                {
                    MessageBox.Show(Core.StringHelper.Get("XmlParserErrorMessage") + e.Message, Core.StringHelper.Get("XmlParserErrorTitle"));        
                }
                return false;
            }

            System.Xml.XmlNodeList rootList = doc.GetElementsByTagName("root");
            // Only the first "root" element is read; a file without one throws here rather than
            // returning false.
            int numberOfElements = rootList[0].ChildNodes.Count;

            // Previous data is dropped only after a successful load.
            m_dataList.Clear();
        	
            try
            {
                for(int i = 0; i < numberOfElements; i++ )
                {
                    string objName = rootList[0].ChildNodes[i].Name;
        	
                    // Check if this object has already been added;
                    int childIsMemberOfObjectId = -1;
                    // Elements sharing a tag name are merged into one object holding several data
                    // entries.
                    for(int j = 0; j < m_dataList.Count; j++)
                    {
                        if( m_dataList[j].GetName() == objName )
                        {
                            childIsMemberOfObjectId = j;
                            break;
                        }
                    }

                    if( childIsMemberOfObjectId != -1 )
                    {
                        // Add to pre-existing object data.	
                        XMLFileData objFData = new XMLFileData();
                        // Each element needs "string", "dataType" and "data" attributes; a missing one
                        // fails the whole load below.
                        objFData.SetString(rootList[0].ChildNodes[i].Attributes.GetNamedItem("string").Value);
                        objFData.SetDataType(rootList[0].ChildNodes[i].Attributes.GetNamedItem("dataType").Value);
                        objFData.SetData(rootList[0].ChildNodes[i].Attributes.GetNamedItem("data").Value);
                        m_dataList[childIsMemberOfObjectId].AddData(objFData);
                    }
                    else
                    {
                        // Nodes without attributes, such as text or comments, are skipped when they
                        // would start a new object.
                        if( rootList[0].ChildNodes[i].Attributes != null )
                        {
                            // Add a new object.
                            XMLFileDataObject fileData = new XMLFileDataObject(objName);
                            XMLFileData objFData = new XMLFileData();
                            objFData.SetString(rootList[0].ChildNodes[i].Attributes.GetNamedItem("string").Value);
                            objFData.SetDataType(rootList[0].ChildNodes[i].Attributes.GetNamedItem("dataType").Value);
                            objFData.SetData(rootList[0].ChildNodes[i].Attributes.GetNamedItem("data").Value);
                            fileData.AddData(objFData);
                            m_dataList.Add(fileData);
                        }	
                    }
                }
            }
            catch (NullReferenceException)
            {
                // A child element lacks one of its three attributes, so the file is not read.
                m_dataList.Clear();
                return false;
            }
            return true;
        }
    }
}
