/*
 * Keeps the launcher's cache of the selected build in cache.json, inside a CSLauncher folder in
 * the user's roaming application data. The constructor only works out the paths and creates the
 * folder. Model stays null until CreateOrLoad, Create or Load runs, and Save writes whatever Model
 * currently holds.
 */
using CSSourceLauncher.Models;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Windows.Controls;

namespace CSSourceLauncher.Services.Configs
{
    public class CacheConfig
    {
        private readonly string _appFolder;
        private readonly string _filePath;

        public CacheModel Model { get; set; } = null;

        public CacheConfig()
        {
            string localApp = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            _appFolder = Path.Combine(localApp, "CSLauncher");

            if (Directory.Exists(_appFolder) == false)
            {
                Directory.CreateDirectory(_appFolder);
            }

            _filePath = Path.Combine(_appFolder, "cache.json");
        }

        public void CreateOrLoad()
        {
            // A first run writes an empty model to disk, so later Load calls find the file.
            if (File.Exists(_filePath) == false)
            {
                Create();
            }
            else Load();
        }

        public void Create()
        {
            Model = new CacheModel();
            Save();
        }

        public void Load()
        {
            string data = File.ReadAllText(_filePath);
            Model = JsonSerializer.Deserialize<CacheModel>(data);
        }

        public void Save()
        {
            string data = JsonSerializer.Serialize(Model);
            File.WriteAllText(_filePath, data);
        }
    }
}
