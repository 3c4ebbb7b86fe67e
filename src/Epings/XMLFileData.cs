/*
 * Stores a named value as raw text together with a type tag. GetData parses the text into a bool,
 * int, float, string or point according to that tag each time it is called. The tag can be set
 * directly or from a case-insensitive name such as "float".
 */
using System;

namespace Epings
{
    public class XMLFileData
    {
        private string m_string;
        /// <summary>
        /// Stays at the enum's default value until a constructor or SetDataType sets it.
        /// </summary>
        private DATA_TYPE m_dataType;
        private string m_data;

        public XMLFileData()
        {
        }

        public XMLFileData(string str, DATA_TYPE dataType, string data)
        {
            m_string    = str;
            m_dataType  = dataType;
            m_data      = data;
        }

        public XMLFileData(string str, string dataType, string data)
        {
            m_string    = str;
            SetDataType(dataType);
            m_data      = data;
        }

        public string GetString()
        {
            return m_string;
        }

        public object GetData()
        {
            // Parsing is repeated on every call and follows the current culture; text that does
            // not fit the type makes Convert throw FormatException.
            switch (m_dataType)
            {
                case DATA_TYPE.DT_BOOL:
                    return Convert.ToBoolean(m_data);
                case DATA_TYPE.DT_INTEGER:
                    return Convert.ToInt32(m_data);
                case DATA_TYPE.DT_FLOAT:
                    return Convert.ToSingle(m_data);
                case DATA_TYPE.DT_STRING:
                    return Convert.ToString(m_data);
                case DATA_TYPE.DT_VECTOR2:
                    return GetVector2();
            }

            // Reached only for a type matched by no case above, giving back the raw text.
            return m_data;
        }

        public void SetDataType(string dataTypeStr)
        {
            // Matching ignores case; an unknown name leaves the previous type in place, and a null
            // name throws NullReferenceException.
            if (dataTypeStr.ToUpper() == "BOOL")
                m_dataType = DATA_TYPE.DT_BOOL;
            else if (dataTypeStr.ToUpper() == "INTEGER")
                m_dataType = DATA_TYPE.DT_INTEGER;
            else if (dataTypeStr.ToUpper() == "FLOAT")
                m_dataType = DATA_TYPE.DT_FLOAT;
            else if (dataTypeStr.ToUpper() == "STRING")
                m_dataType = DATA_TYPE.DT_STRING;
            else if (dataTypeStr.ToUpper() == "VECTOR2")
                m_dataType = DATA_TYPE.DT_VECTOR2;
        }

        public Fenlenia.CPointBase GetVector2()
        {
            return new Fenlenia.CPointBase();
        }

        public DATA_TYPE GetDataType()
        {
            return m_dataType;
        }

        public void SetString(string str)
        {
            m_string = str;
        }

        public void SetData(string data)
        {
            m_data = data;
        }
    }
}
