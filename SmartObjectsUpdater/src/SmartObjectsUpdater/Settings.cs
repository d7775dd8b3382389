/*
 * Holds the persisted settings: a list of projects, each with a name, folder and filename mask,
 * plus the last opened folder, active project and page indices, and window bounds, all stored as
 * XML in a per-user application-data file. Settings.Instance loads the single shared object from
 * that file on first access, and a missing or unreadable file gives empty defaults instead of an
 * error. Add and Remove find projects by case-insensitive name and raise AddedProject or
 * RemovedProject only when the list really changes. SaveToXML writes the whole object back and
 * must be called explicitly.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

public sealed class ProjectInfoEventArgs : EventArgs
{
    public SmartObjectsUpdater.ProjectInfo Project;
    public ProjectInfoEventArgs(SmartObjectsUpdater.ProjectInfo projectInfo)
    {
        this.Project = projectInfo;
    }
}

public sealed class NameEventArgs : EventArgs
{
    public bool Flag;
    public string Name;

    public NameEventArgs(string name)
    {
        this.Name = name;
    }
}

namespace SmartObjectsUpdater
{
    [Serializable]
    public class ProjectInfo
    {
        [XmlAttribute]
        public string ProjectName { get; set; }
        [XmlAttribute]
        public string Folder { get; set; }
        [XmlAttribute]
        public string FilenameMask { get; set; }

        public ProjectInfo()
        {
        }

        public ProjectInfo(string projectName, string folder, string mask)
        {
            this.ProjectName = projectName;
            this.Folder = folder;
            this.FilenameMask = mask;
        }

    }

    [Serializable]
    public class Settings
    {
        [XmlArrayItem("ProjectList")]
        [XmlArray()]
        public List<ProjectInfo> ProjectList = new List<ProjectInfo>();

        /// <summary>
        /// Instances come only from Instance, through DeserializeXML, so there is one shared
        /// Settings object.
        /// </summary>
        private Settings() { }

        static volatile Settings _instance = null;
        static object Locker = new object();
        /// <summary>
        /// An empty value means the path has not been built yet; SettingsPath fills it once and
        /// reuses it.
        /// </summary>
        static string xmlFile = String.Empty;
        public static Settings Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (Locker)
                    {
                        if (_instance == null)
                        {
                            // An empty path stops loading with an ApplicationException instead of
                            // reading an unnamed file.
                            if (SettingsPath == String.Empty)
                            {
                                throw new ApplicationException(StringResources.GetString(262605978));
                            }
                            _instance = DeserializeXML(SettingsPath);
                        }
                    }
                }

                return _instance;
            }
        }

        static string SettingsPath
        {
            get
            {
                if (xmlFile == String.Empty)
                {
                    // The path starts at the per-user application-data folder and appends the
                    // company and product names and a file part taken from resource strings.
                    xmlFile =
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                        StringResources.GetString(262605987) + ShellHelper.GetCompanyName() +
                        StringResources.GetString(262605987) + ShellHelper.GetProductName() +
                        StringResources.GetString(262606043);
                }


                return xmlFile;
            }
        }

        public event EventHandler<ProjectInfoEventArgs> AddedProject;
        public event EventHandler<ProjectInfoEventArgs> RemovedProject;

        [XmlAttribute]
        public string LastOpenedFolder { get; set; }
        [XmlAttribute]
        public int ActiveProjectIndex { get; set; }
        [XmlAttribute]
        public string FormBounds { get; set; }
        [XmlAttribute]
        public string ConnectorBounds { get; set; }
        [XmlAttribute]
        public int ActivePageIndex { get; set; }

        /// <summary>
        /// If a project with the same name in any letter case exists, that entry is returned
        /// unchanged, and the new folder and mask are ignored with no event. For example,
        /// Add("Photos", ...) after "photos" was added returns the "photos" entry.
        /// </summary>
        public ProjectInfo Add(string projectName, string folder, string mask)
        {
            ProjectInfo projectInfo = GetProjectInfoByName(projectName);
            if (projectInfo == null)
            {
                projectInfo = new ProjectInfo(projectName, folder, mask);
                ProjectList.Add(projectInfo);
                if (AddedProject != null)
                {
                    AddedProject(this, new ProjectInfoEventArgs(projectInfo));
                }
            }

            return projectInfo;
        }

        public ProjectInfo GetProjectInfoByName(string projectName)
        {
            // Both sides are lower-cased, so "Photos" and "PHOTOS" match; the first match in list
            // order wins, and a null projectName throws.
            projectName = projectName.ToLower();
            foreach (ProjectInfo info in ProjectList)
            {
                if (info.ProjectName.ToLower().Equals(projectName))
                {
                    return info;
                }
            }


            return null;
        }

        /// <summary>
        /// An unknown name leaves the list as it is and raises no event.
        /// </summary>
        public void Remove(string projectName)
        {
            ProjectInfo projectInfo = GetProjectInfoByName(projectName);
            if (projectInfo != null)
            {
                this.ProjectList.Remove(projectInfo);
                if (RemovedProject != null)
                {
                    RemovedProject(this, new ProjectInfoEventArgs(projectInfo));
                }
            }
        }

        /// <summary>
        /// Serializes the settings to the settings file.
        /// </summary>
        public void SaveToXML()
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Settings));
            // The settings folder may not exist before the first save, and File.Create would fail
            // without it.
            if (!Directory.Exists(Path.GetDirectoryName(SettingsPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            }
            // File.Create truncates any existing file, so each save replaces the whole file.
            using (FileStream fs = File.Create(SettingsPath))
            {
                serializer.Serialize(fs, this);
            }
        }

        private static Settings DeserializeXML(string file)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Settings), new Type[] { typeof(ProjectInfo) });
            try
            {
                if (File.Exists(file))
                {
                    using (FileStream fs = File.OpenRead(file))
                    using (XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        return (Settings) serializer.Deserialize(reader);
                    }

                }
            }
            catch (Exception)
            {
                // Malformed XML, a read error or a type mismatch all give fresh empty settings,
                // and the next SaveToXML overwrites the unreadable file.
                return new Settings(); //can't deserialize settings for any reason
            }

            // No file yet, as on first run, also gives empty settings.
            return new Settings();
        }

    }


}
