// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Content): reads Content/<name>.<ext>
// beside the program and takes what the game needs from the file's own header. An asset loads once,
// until Unload.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        static readonly Dictionary<Type, string> Extensions = new Dictionary<Type, string>
        {
            { typeof(Texture2D), ".png" }, { typeof(SpriteFont), ".spritefont" }, { typeof(Model), ".x" },
            { typeof(Song), ".wav" }, { typeof(SoundEffect), ".wav" }
        };

        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, string.Empty) { }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        public virtual T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            object asset;
            if (loaded.TryGetValue(name, out asset))
                return (T)asset;

            string extension;
            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, name);
            if (!Extensions.TryGetValue(typeof(T), out extension) || !File.Exists(path + extension))
                throw new ContentLoadException(string.Format("Error loading \"{0}\". File not found.", assetName));

            // Reads the raw .png, .wav or font source file, where XNA reads compiled .xnb assets;
            // only sizes, the font size and durations are taken here, never pixels or samples.
            byte[] data = File.ReadAllBytes(path + extension);
            if (typeof(T) == typeof(Texture2D))
                asset = new Texture2D(Path.GetFileName(name), BigEndian(data, 16), BigEndian(data, 20));
            else if (typeof(T) == typeof(SpriteFont))
                asset = new SpriteFont(int.Parse(Regex.Match(Encoding.UTF8.GetString(data), @"<Size>\s*(\d+)").Groups[1].Value));
            else if (typeof(T) == typeof(Model))
                asset = new Model();
            else if (typeof(T) == typeof(Song))
                asset = new Song(WaveDuration(data));
            else
                asset = new SoundEffect(WaveDuration(data));
            loaded[name] = asset;
            return (T)asset;
        }

        /// <summary>
        /// Only forgets the cached assets, unlike XNA's Unload, which also disposes them.
        /// </summary>
        public virtual void Unload() { loaded.Clear(); }

        /// <summary>The PNG header's width and height are big-endian at 16 and 20.</summary>
        static int BigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        /// <summary>The size of the WAV "data" chunk over the byte rate of its "fmt " chunk.</summary>
        static TimeSpan WaveDuration(byte[] data)
        {
            int byteRate = 0, length = 0;
            for (int offset = 12; offset + 8 <= data.Length; offset += 8 + BitConverter.ToInt32(data, offset + 4))
            {
                string id = Encoding.ASCII.GetString(data, offset, 4);
                if (id == "fmt ")
                    byteRate = BitConverter.ToInt32(data, offset + 16);
                else if (id == "data")
                    length = BitConverter.ToInt32(data, offset + 4);
            }
            return TimeSpan.FromSeconds((double)length / byteRate);
        }
    }
}
