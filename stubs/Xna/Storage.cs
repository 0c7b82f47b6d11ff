// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Storage): a container is a folder under
// the user's home, SavedGames/<name>, as XNA keeps one under Documents on Windows.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice() { }

        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName) { return new StorageContainer(titleName); }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string titleName)
        {
            Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "SavedGames", titleName);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
