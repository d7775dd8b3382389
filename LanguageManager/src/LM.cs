/*
 * Supplies localized interface text by string key through one lazily created LM instance returned
 * by Get. Callers choose a language by setting CurrentCulture, directly or with the static
 * selector methods, and then read text through the indexer. The indexer tries the Russian table
 * only when CurrentCulture has LCID 0x419 (1049, the value SetRussianCulture sets). If that table
 * lacks the key, or the culture is anything else, it falls back to the English table and then to
 * an empty string. Both tables are built on first use and cached in static fields shared by every
 * LM instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LanguageManager
{
    public class LM
    {
        /// <summary>
        /// Volatile so that a thread passing the unlocked null check in Get sees the fully
        /// constructed instance written by another thread.
        /// </summary>
        private static volatile LM instance = null;
        /// <summary>
        /// Null until the DictRU property first runs, then holds the cached Russian table for the
        /// life of the process.
        /// </summary>
        private static Dictionary<string, string> dictRU;
        /// <summary>
        /// Null until the DictEN property first runs, then holds the cached English table that the
        /// indexer falls back to.
        /// </summary>
        private static Dictionary<string, string> dictEN;
        /// <summary>
        /// Read on every indexer call, so a change here affects all later lookups at once without
        /// reloading any table. The initial en-US culture has LCID 1033, the same value
        /// SetDefaultCulture sets.
        /// </summary>
        public static CultureInfo CurrentCulture= CultureInfo.GetCultureInfo("en-US");
    
        private Dictionary<string, string> DictRU
        {
            get
            {
                // The table is built only on the first read. Later reads return the same
                // dictionary object.
                if (dictRU == null)
                {
                    dictRU = LoadDictionaryRU();
                }
                return dictRU;
            }
        }

        private Dictionary<string, string> DictEN
        {
            get
            {
                if (dictEN == null)
                {
                    dictEN = LoadDictionaryEN();
                }
                return dictEN;
            }
        }

        /// <summary>
        /// Example: after SetRussianCulture, this["Cancel"] returns the Russian entry. A key
        /// present only in the English table returns the English text, and an unknown key returns
        /// String.Empty. A null key makes Dictionary.ContainsKey throw ArgumentNullException.
        /// Returned templates such as "{0} of {1} completed." still contain their placeholders.
        /// </summary>
        public String this[string index]
        {
            get
            {
                // Only the numeric LCID is compared, so a Russian culture object whose LCID
                // differs from 0x419 is treated like any other culture.
                int defaultLCID = CurrentCulture.LCID;
                // The && short-circuits, so the Russian table is never loaded while a non-Russian
                // culture is selected.
                if (defaultLCID == 0x419 && DictRU.ContainsKey(index))
                {
                    return DictRU[index];
                }

                // Reached both for non-Russian cultures and for Russian lookups whose key is
                // missing from the Russian table.
                if (DictEN.ContainsKey(index))
                {
                    return DictEN[index];
                }

                // Missing keys yield an empty string rather than the key or an exception, so an
                // absent entry shows up as blank text.
                return String.Empty;
            }
        }

        /// <summary>
        /// Double-checked locking: the outer null check avoids taking the lock once the instance
        /// exists. The inner check stops a second thread that waited on the lock from creating
        /// another instance.
        /// </summary>
        public static LM Get()
        {
            if (instance == null)
            {
                lock (typeof(LM))
                {
                    if (instance == null)
                    {
                        instance = new LM();
                    }
                }
            }
            return instance;
        }

        public static void SetDefaultCulture()
        {
            // 1033 gives the same culture as the field's initial en-US value, so this restores the
            // starting state.
            CurrentCulture = CultureInfo.GetCultureInfo(1033);
        }

        public static void SetRussianCulture()
        {
            // 1049 equals the 0x419 that the indexer tests, so after this call the Russian table
            // is consulted first.
            CurrentCulture = CultureInfo.GetCultureInfo(1049);
        }

        /// <summary>
        /// Follows the calling thread's culture only when its LCID is exactly 1049. Any other LCID,
        /// including other Russian-language cultures with different LCIDs, selects the English
        /// default.
        /// </summary>
        public static void AutoSelectCulture()
        {
            if (CultureInfo.CurrentCulture.LCID == 1049)
            {
                // Stores the thread's own CultureInfo object rather than a fresh lookup; the
                // indexer reads only its LCID.
                CurrentCulture=CultureInfo.CurrentCulture;
            }
            else
            {
                SetDefaultCulture();
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each key may appear once.
        /// Keys such as "Main.TabStrip.Tabs[0].Text" are plain strings and are not parsed.
        /// </summary>
        private static Dictionary<string, string> LoadDictionaryEN()
        {
            var result = new Dictionary<string, string>();

            result.Add("OK", "OK");
            result.Add("Cancel", "Cancel");
            result.Add("Browse", "Browse");
            result.Add("Close", "Close");
            result.Add("Ready", "Ready");
            result.Add("Confirm", "Confirm");
            
            // Entries with {0} or {1} are returned by the indexer as templates, with the
            // placeholders left unfilled.
            result.Add("Log.FileIsMissing", "{0} is missing.");
            result.Add("Log.FileIsProcessed", "{0} is processed.");
            result.Add("Log.ErrorUpdateDocument", "{0}: {1}.");

            result.Add("StatusBar.Progress", "{0} of {1} completed.");

            result.Add("NewProject.ProjectName", "Project Name:");
            result.Add("NewProject.ProjectNameIsAlreadyTaken", "This project name already is taken");
            result.Add("NewProject.ProjectNameHint", "For example: \"http://www.mysite.example\".");
            result.Add("NewProject.Folder", "Folder:");
            result.Add("NewProject.FolderHint", "Specify a folder where the project's PSD files are located.");
            result.Add("NewProject.FilenameMaskHint", "Specify a filename mask to filter the displayed PSD documents. For instance: \"page*.psd\"");
            result.Add("NewProject.ProjectNameCannotBeEmpty", "Project name cannot be empty!");
            result.Add("NewProject.SpecifyAFolder", "Please specify a folder where the project's PSD files are located!");

            result.Add("Main.ProcessedXFiles", "{0} file(s) processed");
            result.Add("Main.ProjectsLabel.Text", "Projects:");
            result.Add("Main.AddLabel.Text", "Add");
            result.Add("Main.EditLabel.Text", "Edit");
            result.Add("Main.RemoveLabel.Text", "Remove");
            result.Add("Main.FileListViewColumn.PSDFilesWithCount", "PSD files ({0})");
            result.Add("Main.FileListViewColumn.PSDFiles", "PSD files");
            result.Add("Main.StatusLabel.PSDFilesNotFound", "No PSD files found");
            result.Add("Main.StatusLabel.FoundNPSDFiles", "{0} file(s)");
            result.Add("Main.InfoLabel.Text", "You need to add a new project to start working.");

            result.Add("Main.TabStrip.Tabs[0].Text", "Files");
            result.Add("Main.TabStrip.Tabs[1].Text", "Help");
            result.Add("Main.TabStrip.Tabs[2].Text", "Log");

            result.Add("Main.UpdateButton.Text", "Update");
            result.Add("Main.UpdateAllButton.Text", "Update All");

            result.Add("Main.GettingStartedLabel.Text", "Quick Launch:");
            result.Add("Main.CreateNewProjectLabel.Text", "1. Add a new project.");
            result.Add("Main.LinkToExternalFilesBox.Text", " 2. Rename the Smart Object layers in all the project files. Place a link to an external file in each smart object layer name, wrapping square brackets around the link.");
            result.Add("Main.UpdateAllLabel.Text", "3. Click on the \"Update All\" button.");

            result.Add("Main.ConfirmRemoveProject", "Remove '{0}' from the project list?");

            result.Add("Connector.Intro", "This is a small utility to update Photoshop's Smart Objects in a batch mode");
            result.Add("Connector.LaunchPhotoshop", "Launch Photoshop");
            result.Add("Connector.Connecting", "Connecting...");
            result.Add("Connector.LaunchingPhotoshop", "Launching Photoshop. Please wait...");
            result.Add("Connector.EstablishingAConnection", "Establishing a connection with Photoshop. This might take up to 15-20 seconds");
            result.Add("Connector.UnableToConnect", "Unable to establish a connection with Photoshop");
            result.Add("Connector.UnableToConnectPSIsLaunched", "Unable to establish a connection with Photoshop. Please restart the Photoshop and launch SOLinker again");
            result.Add("Connector.UnableToLocatePhotoshop", "Unable to locate the installed Photoshop CS2, CS3, CS4 or CS5");

            return result;
        }

        /// <summary>
        /// Keys must match the English table exactly, since the default string comparer is ordinal
        /// and case-sensitive. A key misspelled here makes Russian lookups silently fall back to
        /// English text.
        /// </summary>
        private static Dictionary<string, string> LoadDictionaryRU()
        {
            var result = new Dictionary<string, string>();


            result.Add("OK", "OK");
            result.Add("Cancel", "Отмена");
            result.Add("Browse", "Обзор");
            result.Add("Close", "Закрыть");
            result.Add("Ready", "Готов");
            result.Add("Confirm", "Подтвердите");

            result.Add("Log.FileIsMissing", "{0}: файл отсутствует.");
            result.Add("Log.FileIsProcessed", "{0}: обновлен.");
            // Identical to the English entry, so this message reads the same in both languages
            // apart from the values put into it.
            result.Add("Log.ErrorUpdateDocument", "{0}: {1}.");

            result.Add("StatusBar.Progress", "Обработано {0} из {1} файлов.");

            result.Add("NewProject.ProjectName", "Наименование проекта:");
            result.Add("NewProject.ProjectNameIsAlreadyTaken", "Это имя уже используется");
            result.Add("NewProject.ProjectNameHint", "Например: \"http://www.mysite.example\".");
            result.Add("NewProject.Folder", "Папка:");
            result.Add("NewProject.FolderHint", "Укажите папку где хранятся PSD файлы проекта.");
            result.Add("NewProject.FilenameMaskHint", "Укажите маску наименования файла для фильтрации файлов. Например: \"page*.psd\"");
            result.Add("NewProject.ProjectNameCannotBeEmpty", "Нужно задать имя проекта!");
            result.Add("NewProject.SpecifyAFolder", "Укажите пожалуйста папку где хранятся файлы проекта!");

            result.Add("Main.ProcessedXFiles", "Обработано {0} файл(ов)");
            result.Add("Main.ProjectsLabel.Text", "Проекты:");
            result.Add("Main.AddLabel.Text", "Добавить");
            result.Add("Main.EditLabel.Text", "Правка");
            result.Add("Main.RemoveLabel.Text", "Удалить");
            result.Add("Main.FileListViewColumn.PSDFilesWithCount", "PSD файлы ({0})");
            result.Add("Main.FileListViewColumn.PSDFiles", "PSD файлы");
            result.Add("Main.StatusLabel.PSDFilesNotFound", "Файлы не найдены.");
            result.Add("Main.StatusLabel.FoundNPSDFiles", "{0} файл(ов)");
            result.Add("Main.InfoLabel.Text", "Для начала работы необходимо добавить новый проект.");

            result.Add("Main.TabStrip.Tabs[0].Text", "Файлы");
            result.Add("Main.TabStrip.Tabs[1].Text", "Справка");
            result.Add("Main.TabStrip.Tabs[2].Text", "Лог");

            result.Add("Main.UpdateButton.Text", "Обновить");
            result.Add("Main.UpdateAllButton.Text", "Обновить все");

            result.Add("Main.GettingStartedLabel.Text", "Быстрый старт:");
            result.Add("Main.CreateNewProjectLabel.Text", "1. Добавьте новый проект");
            result.Add("Main.LinkToExternalFilesBox.Text", " 2. Переименуйте слои со SmartObjects в PSD файлах проекта. В названии слоя должна находиться ссылка на внешний файл, заключенная в квадратные скобки:");
            result.Add("Main.UpdateAllLabel.Text", "3. Нажмите кнопку \"Обновить все\"");

            result.Add("Main.ConfirmRemoveProject", "Удалить '{0}' из списка проектов?");

            result.Add("Connector.Intro", "Нажмите на кнопку чтобы установить соединение с Photoshop");
            result.Add("Connector.LaunchPhotoshop", "Запустить Photoshop");
            result.Add("Connector.Connecting", "Соединяемся...");
            result.Add("Connector.LaunchingPhotoshop", "Запускаем Photoshop. Подождите, плиз...");
            result.Add("Connector.EstablishingAConnection", "Соединяемся с Photoshop. Если после 10-15 секунд это окно не исчезло, необходимо перезапустить Photoshop.");
            result.Add("Connector.UnableToConnect", "Не могу соединиться с Photoshop");
            result.Add("Connector.UnableToConnectPSIsLaunched", "Закройте пожалуйста запущенный Photoshop. И запустите SOLinker снова");
            result.Add("Connector.UnableToLocatePhotoshop", "Не найдено установленного Photoshop версии CS2, CS3, CS4 или CS5");
            // The returned table is cached in dictRU by the DictRU property and never rebuilt.
            return result;
        }
    }
}
