/*
 * Holds the chosen difficulty and the sound and music switch settings together.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace RotorMania
{
    public sealed class OptionsSave
    {
        public Options.Difficulty difficulty;
        public Options.LevelSwitch sound;
        public Options.LevelSwitch music;
    }
}
