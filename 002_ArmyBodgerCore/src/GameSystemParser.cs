/*
 * Loads a game system from a directory by checking the folder and its index.xml, requiring a root
 * element named system, and then filling a GameSystem. The filling happens in three passes: header
 * properties and icon, then equipment from each listed global items file through the shared
 * EquipmentParser, then each listed script file loaded into ScriptCore. Every file named in
 * index.xml is resolved relative to the system directory by joining with "/". A missing directory,
 * a missing index file, unloadable XML or a wrong root element each raise
 * GameSystemParserException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using ArmyBodger.Core.Utilities;

namespace ArmyBodger.Core
{
    public class GameSystemParser
    {
        public const string GAME_SYSTEM_MAIN_FILE = "index.xml";
        protected EquipmentParser equipmentParser = new EquipmentParser();

        #region Properties

        /// <summary>
        /// Gets or sets the script core.
        /// </summary>
        /// <value>
        /// The script core.
        /// </value>
        public ScriptCore ScriptCore
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Parses the game system path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        /// <exception cref="GameSystemParserException"></exception>
        public GameSystem ParseGameSystemPath(string path)
        {
            if (Directory.Exists(path) == false)
            {
                throw new GameSystemParserException("Game System path: " + path + " is not valid");
            }
            if (File.Exists(path + "/" + GAME_SYSTEM_MAIN_FILE) == false)
            {
                throw new GameSystemParserException("Game System path: " + path + " does not contain a " + GAME_SYSTEM_MAIN_FILE + " file.");
            }

            XDocument indexFile = null;
            try
            {
                // Any failure while loading the XML is replaced by a GameSystemParserException
                // naming the index file.
                indexFile = XDocument.Load(path + "/" + GAME_SYSTEM_MAIN_FILE);
            }
            catch (Exception)
            {
                throw new GameSystemParserException("Game System File: " +  GAME_SYSTEM_MAIN_FILE + " is not valid");
            }

            if (indexFile.Root.Name != "system")
            {
                throw new GameSystemParserException("Game System File: " + GAME_SYSTEM_MAIN_FILE + " is not in the correct format");
            }

            var system = new GameSystem();
            // Path must be set before the passes below, because the icon lookup and every listed
            // file path are built on it.
            system.Path = path;

            ParseHeader(system, indexFile);

            ParseGlobals(system, indexFile);

            ParseScriptFiles(system, indexFile);

            return system;
        }

        protected void ParseHeader(GameSystem gameSystem, XDocument doc)
        {
            // Each child of header becomes one property, keyed by its element name converted with
            // ConvertToSentenceCase and valued with its text.
            var headerItems = doc.XPathSelectElements("system/header/*");
            foreach (var headerItem in headerItems)
            {
                gameSystem.Header.Properties.Add(headerItem.Name.ToString().ConvertToSentenceCase(), headerItem.Value);
            }

            if (gameSystem.Header.Icon.ToString() != "False")
            {
                // The icon is loaded only if the file exists; a missing icon file leaves Icon
                // unset without raising an error.
                if (File.Exists(gameSystem.Path + "/" + gameSystem.Header.Icon))
                {
                    gameSystem.Icon = Image.FromFile(gameSystem.Path + "/" + gameSystem.Header.Icon);
                }
            }
        }

        protected void ParseGlobals(GameSystem gameSystem, XDocument doc)
        {
            var globalItems = doc.XPathSelectElements("system/global/items/file");
            foreach (var globalItem in globalItems)
            {
                // Globals accumulates entries across all listed files, in document order.
                gameSystem.Globals.AddRange(equipmentParser.ParseEquipmentFile(gameSystem.Path + "/" + globalItem.Value));
            }
        }

        protected void ParseScriptFiles(GameSystem gameSystem, XDocument doc)
        {
            var scriptFiles = doc.XPathSelectElements("system/scripts/file");
            foreach (var scriptFile in scriptFiles)
            {
                // ScriptCore must be assigned before parsing a system that lists script files.
                ScriptCore.LoadFile(gameSystem.Path + "/" + scriptFile.Value);
            }
        }
    }
}
