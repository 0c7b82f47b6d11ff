using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RotorMania
{
    /// <summary>
    /// An award earned by solving the puzzle at one difficulty.
    /// </summary>
    public sealed class Award
    {
        public string Name { get; set; }
        public bool Awarded { get; set; }

        /// <summary>
        /// Set when the award is granted; AwardsDialog clears it once it has been shown.
        /// </summary>
        public bool IsNew { get; set; }
    }

    /// <summary>
    /// The awards of a player, one per difficulty in the order Easy, Med, Hard. Public fields and
    /// constructor serve the XmlSerializer.
    /// </summary>
    public sealed class Awards
    {
        public const int MaxAwards = 3;

        private static Awards instance = new Awards();

        /// <summary>
        /// The awards shown and granted; StorageProxy replaces them with the saved ones.
        /// </summary>
        public static Awards Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        public Award[] awards = new Award[MaxAwards];

        public Awards()
        {
            Enum[] levels = Util.GetEnumValues(typeof(Options.Difficulty));
            for (int i = 0; i < MaxAwards; i++)
            {
                awards[i] = new Award();
                awards[i].Name = levels[i].ToString();
            }
        }

        public Award this[int index]
        {
            get { return awards[index]; }
        }

        /// <summary>
        /// The pictures of the awards, at the same indices.
        /// </summary>
        public static Texture2D[] LoadImages(ContentManager content)
        {
            Texture2D[] images = new Texture2D[MaxAwards];
            for (int i = 0; i < MaxAwards; i++)
            {
                images[i] = content.Load<Texture2D>(string.Format("Textures\\award0{0}", i + 1));
            }
            return images;
        }

        /// <summary>
        /// A win grants the award of its difficulty and those of the difficulties below it.
        /// </summary>
        public void Apply(Options.Difficulty difficulty)
        {
            int level = Array.IndexOf(Util.GetEnumValues(typeof(Options.Difficulty)), difficulty);
            for (int i = 0; i <= level && i < MaxAwards; i++)
            {
                if (!awards[i].Awarded)
                {
                    awards[i].Awarded = true;
                    awards[i].IsNew = true;
                }
            }
        }
    }
}
