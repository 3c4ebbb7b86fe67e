using System;
using System.Collections.Generic;
using System.Text;

namespace Epings
{
    // Simple Object to facilitate reading and writing from an XML file
    // provides a string (the empire's name), and a list of Data (player gold, empire doctrine and STUFF TO COME)
    public class XMLFileDataObject
    {
        // the name of a player or an empire
        private String m_string;
        // deprecated
        private String m_data;
        // list of rest of the data; format: ( name = data ) e.g. ( Gold = 100 )
        private List<XMLFileData> m_dataList;

        /// <summary>
        /// The empty constructor leaves the list null, so AddData and the lookups throw on an
        /// object built this way.
        /// </summary>
        public XMLFileDataObject()
        {

        }

        public XMLFileDataObject(String str)
        {
            m_string = str;
            m_data = String.Empty;
            m_dataList = new List<XMLFileData>();
        }

        public XMLFileDataObject(String str, String data)
        {
            m_string = str;
            m_data = data;
            m_dataList = new List<XMLFileData>();
        }

        public void AddData(String str, String dataType, String data)
        {
            m_dataList.Add(new XMLFileData(str, dataType, data));
        }

        public void AddData(XMLFileData data)
        {
            m_dataList.Add(data);
        }

        /// <summary>
        /// Returns the first entry with a matching name; a missing name gives a boxed int 0, not
        /// null, so callers must cast carefully.
        /// </summary>
        public Object GetDataByName(String dataName)
        {
            for (int iCount = 0; iCount < m_dataList.Count; iCount++)
            {
                if (m_dataList[iCount].GetString() == dataName)
                {
                    return m_dataList[iCount].GetData();
                }
            }

            return 0;
        }

        public String GetName()
        {
            return m_string;
        }

        public int GetNumXMLFileData()
        {
            return m_dataList.Count;
        }

        /// <summary>
        /// An index outside the list returns null rather than throwing.
        /// </summary>
        public XMLFileData GetXMLFileDataByIndex(int i)
        {
            if (m_dataList.Count > i && i >= 0 )
            {
                return m_dataList[i];
            }

            return null;
        }
    }
}
