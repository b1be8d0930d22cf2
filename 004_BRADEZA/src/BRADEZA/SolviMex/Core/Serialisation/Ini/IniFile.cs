/*
 * Wraps an INI file on disk. The constructor makes sure the file and its directory exist, then
 * parses it once into an in-memory IniData model that every read method queries. WriteToIni checks
 * whether the key exists in any section or in the global block, then either adds it through Write
 * or overwrites it through Update. Both change the model and rewrite the whole file from it. The
 * file is never re-read, so later outside edits are not seen, and Dispose empties the model
 * without touching the file.
 */
using IniParser;
using IniParser.Exceptions;
using IniParser.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRADEZA.SolviMex.Core.Serialisation.Ini
{
    public class IniFile : IDisposable
    {
        /// <summary>
        /// When true, Write also stores null, empty or whitespace-only values; Update never checks
        /// it.
        /// </summary>
        private bool allowEmpty;
        string Path;
        /// <summary>
        /// Model parsed in the constructor; reads query it, and writes change it and then save it
        /// whole to Path.
        /// </summary>
        IniData data;
        private bool disposed;

        FileIniDataParser parser = new();

        public IniFile(string path, bool allowEmpty = false)
        {
            try
            {
                // Both fields must be set before CreateIniFile runs, because it parses from the
                // Path field rather than from its argument.
                this.allowEmpty = allowEmpty;
                Path = path;
                CreateIniFile(Path);
            }
            catch (Exception)
            {

                throw;
            }
        }


        private bool KeyExists(string key)
        {
            try
            {
                // Scans every named section by position, then the global block, so a key in any
                // section counts; any exception is printed and reported as false.
                for (int i = 0; i < data.Sections.Count; i++)
                {
                    if (data.Sections.ElementAtOrDefault(i).Keys.ContainsKey(key))
                    {
                        return true;
                    }
                }
                return data.Global.ContainsKey(key);
            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);
                return false;
            }
        }

        private bool KeyExistsInSection(string key, string section = null)
        {
            try
            {
                // A null, empty or unknown section name falls back to the global block, so the key
                // is looked up there instead.
                if (!string.IsNullOrEmpty(section) && data.Sections.ContainsSection(section))
                {
                    return data.Sections[section].ContainsKey(key);
                }
                return data.Global.ContainsKey(key);
            }
            catch (Exception)
            {
                return false;
            }


        }

        public Dictionary<string, string> ReadAllKeys()
        {
            try
            {
                var result = new Dictionary<string, string>();
                foreach (var section in data.Sections)
                {
                    foreach (var keyValue in ReadKey(section))
                    {
                        // Section keys go in first and global keys last; a key name found in two
                        // sections, or in a section and globally, makes Add throw
                        // ArgumentException, which is rethrown.
                        result.Add(keyValue.Key, keyValue.Value);
                    }
                }

                foreach (var key in data.Global)
                {
                    result.Add(key.KeyName, key.Value);
                }
                return result;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// A repeated key name keeps the last value, and a null section yields an empty dictionary.
        /// </summary>
        private Dictionary<string, string> ReadKey(SectionData section = null)
        {
            Dictionary<string, string> keys = new();
            if (section != null)
            {
                foreach (var key in section.Keys)
                {
                    if (keys.ContainsKey(key.KeyName))
                    {
                        keys[key.KeyName] = key.Value;

                    }
                    else
                    {
                        keys.Add(key.KeyName, key.Value);
                    }
                }
            }

            return keys;

        }
        public List<SectionData> ReadSections()
        {
            List<SectionData> result = new();

            foreach (var section in data.Sections)
            {
                // Builds new SectionData objects, so adding or removing keys or sections in the
                // returned list leaves data unchanged.
                SectionData sectionD = new(section.SectionName);

                foreach (var key in section.Keys)
                {
                    sectionD.Keys.AddKey(key);
                }
                result.Add(sectionD);
            }
            return result;

        }
        public List<ArrayList> ReadAllKeysInSections()
        {
            try
            {
                List<ArrayList> allReturndKeys = new();

                foreach (var section in data.Sections)
                {
                    // Each entry holds the section name at index 0, followed by that section's
                    // values in key order without key names; for [a] with x=1 and y=2 it is
                    // {"a","1","2"}.
                    var keys = new ArrayList();

                    keys.Add(section.SectionName);

                    foreach (var key in section.Keys)
                    {
                        keys.Add(key.Value);
                    }
                    allReturndKeys.Add(keys);
                }
                return allReturndKeys;
            }
            catch (Exception e)
            {

                // A ParsingException is wrapped in a plain Exception whose message says the
                // provider file could not be read; anything else is rethrown.
                if (e is ParsingException)
                {
                    throw new Exception("Provider-Datei konnte nicht gelesen werden.", e);

                }
                throw e;
            }

        }



        /// <summary>
        /// Erstellt die Datei wenn nicht exestierent und liest sie ein
        /// </summary>
        /// <param name="path">Pfad der Datei</param>
        private void CreateIniFile(string path)
        {
            try
            {
                // A missing file is created empty, together with its directory, so the parser has
                // something to read; Close releases the handle that File.Create opened before
                // ReadFile runs.
                if (!File.Exists(path))
                {
                    FileInfo fileInfo = new FileInfo(path);
                    if (!fileInfo.Directory.Exists)
                        fileInfo.Directory.Create();
                    File.Create(path).Close();
                }
                data = (IniData)parser.ReadFile(Path);

            }
            catch (ParsingException)
            {

                throw;
            }

        }
        /// <summary>
        /// kontorllier ob das Section existiert
        /// </summary>
        public bool SectionExist(string section)
        {
            // Null or empty names give false without querying the model.
            return (!string.IsNullOrEmpty(section) && data.Sections.ContainsSection(section));
        }

        public string[] GetExistigSection()
        {
            List<string> sectionNames = new();
            for (int i = 0; i < data.Sections.Count; i++)
            {
                sectionNames.Add(data.Sections.ElementAt(i).SectionName);
            }
            return sectionNames.ToArray();

        }
        /// <summary>
        ///Erstellt ein Section
        /// </summary>
        private void CreateSection(string section)
        {
            data.Sections.AddSection(section);
        }

        /// <summary>
        /// Schreibt einen Key und Wert in die Section bzw. global und speichert die Datei
        /// </summary>
        /// <param name="key">was wird geschrieben</param>
        /// <param name="value">wert</param>
        private void Write(string key, string value, string? Section = null, string? comment = null)
        {
            try
            {
                // Unless allowEmpty is set, a null, empty or whitespace value is dropped without
                // error and the file is not saved.
                if ((!string.IsNullOrEmpty(value) && !string.IsNullOrWhiteSpace(value)) || allowEmpty)
                {
                    // A named section is created on first use; a null or empty name writes to the
                    // global block.
                    if (!string.IsNullOrEmpty(Section))
                    {
                        if (!SectionExist(Section))
                        {
                            CreateSection(Section);

                        }
                        data[Section].AddKey(key, value);
                    }
                    else
                    {
                        data.Global.AddKey(key, value);
                    }
                    // The whole model is written back on each call, not just the changed key.
                    parser.WriteFile(Path, data);
                }

            }
            catch (Exception)
            {

                throw;
            }

        }
        /// <summary>
        /// Aktualisiert der Wert eine Key
        /// </summary>
        /// <param name="key">was wird geschrieben</param>
        /// <param name="newValue">wert</param>

        private void Update(string key, string newValue, string? Section = null)
        {
            try
            {
                // Unlike Write, this stores empty values regardless of allowEmpty and saves the
                // file in every case.
                if (string.IsNullOrEmpty(Section))
                {
                    data.Global[key] = newValue;

                }
                else
                {
                    if (!SectionExist(Section))
                    {
                        CreateSection(Section);

                    }
                    data[Section][key] = newValue;
                }

                parser.WriteFile(Path, data);
            }
            catch (Exception)
            {

                throw ;
            }

        }

        public bool WriteToIni(string key, string value, string? section = null)
        {
            // Existence is checked across all sections and the global block, not only the target
            // section, so if key x exists in section A, writing x to section B goes through
            // Update. Always returns true; errors from Write or Update propagate.
            if (!KeyExists(key))
            {
                Write(key, value, section);
            }
            else
            {
                Update(key, value, section);
            }
            return true;
        }
        public string? ReadIniKey(string key, string? section = null)
        {
            // Only named sections are read: a null or empty section returns null even when a
            // global key of that name exists, and a key missing from an existing section also
            // returns null.
            if (SectionExist(section))
            {
                if (KeyExistsInSection(key, section))
                {

                    return data.Sections[section].GetKeyData(key).Value;
                }

            }
            return null;
        }
        public void AddComment(string key, string comment)
        {
            // Comments attach only to global keys and stay in memory until the next Write or
            // Update saves the file.
            data.Global.GetKeyData(key).Comments.Add(comment);
        }
        public string? ReadIniSection(string? section = null)
        {
            if (SectionExist(section))
            {
                // Returns the stored section name when the section exists and null otherwise, so
                // it works as an existence check.
                return data.Sections.GetSectionData(section).SectionName;
            }
            return null;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing.
            if (disposed)
                return;

            // Entferne alle verwalteten Ressourcen oder führe andere Bereinigungen durch
            foreach (var Section in data.Sections)
            {
                Section.ClearKeyData();
            }
            data.Sections.Clear();
            disposed = true;
        }
    }
}
