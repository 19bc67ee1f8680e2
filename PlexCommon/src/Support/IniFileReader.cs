/*
 * Reads an INI-style file into a DataSet with one GroupDataTable per [section]. Each non-empty
 * line below a header becomes a row, split at the first '='. getSetting finds a value by section
 * name and key. The parameterless constructor loads nothing, so FileName must be set before
 * LoadSections is called.
 */
using System;
using System.IO;
using System.Data;


namespace Plex.Common.Support
{
    public class IniFileReader
    {
        #region Private Member Variables

        string _fileName;
        DataSet _settings = new DataSet("Settings");

        #endregion

        #region Constructors and Destructors

        public IniFileReader()
        {
            _fileName = null;
        }

        public IniFileReader(string fileName)
        {
            _fileName = fileName;
            LoadSections();
        }

        #endregion

        #region Re-Load Sections from INI file

        public void LoadSections()
        {
            StreamReader iniFileReader = new System.IO.StreamReader(_fileName);
            using(iniFileReader)
            {
                string line;
                string groupName = null;

                // Clearing first makes a reload replace all sections instead of adding to them.
                _settings.Tables.Clear();

                while ((line = iniFileReader.ReadLine()) != null)
                {
                    line = line.TrimEnd();
                    // Only trailing whitespace is trimmed, so an indented "[Main]" is not taken as
                    // a header. "[Main]" gives the section name "Main".
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        groupName = line.Substring(1, (line.Length - 2));
                        // A repeated section name makes Tables.Add throw, because a DataSet holds
                        // one table per name.
                        _settings.Tables.Add(new GroupDataTable(groupName));
                    }
                    else 
                    {
                        if (line != "" && groupName != null)
                        {
                            // A line without '=' gives a single value. Lines that come before any
                            // section header are skipped because groupName is null.
                            string[] values = line.Split(new Char [] { '=' }, 2);  // split at '=' but only once and allow for ""
                            _settings.Tables[groupName].Rows.Add(values);
                        }
                    }
                }
            }
        }
            
        #endregion
      
        #region Public Properties and Accessors

        public DataSet Settings {
            get { return _settings; }
        }

        public string getSetting(string groupKey, string valueKey)
        {
            string retValue = "";
            if (_settings.Tables[groupKey] != null)
            {
                // Find searches by the table's primary key, so this relies on GroupDataTable
                // defining one.
                DataRow dataRow = _settings.Tables[groupKey].Rows.Find(valueKey);
                if (dataRow != null)
                    retValue = dataRow["Value"].ToString();
            }
            // Returns "" when the section or key is missing, so a missing setting looks the same
            // as an empty one.
            return retValue;
        }

        public string FileName {
            set { _fileName = value;  }
            get { return _fileName; }
        }

        #endregion
    }
}
