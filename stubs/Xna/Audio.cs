// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Audio): a sound effect plays nothing.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        internal SoundEffect(TimeSpan duration) { Duration = duration; }

        public TimeSpan Duration { get; private set; }

        public bool Play(float volume, float pitch, float pan) { return true; }
    }
}
