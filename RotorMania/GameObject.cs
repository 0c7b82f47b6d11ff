/*
 * Base for drawable objects that hold a model, a texture and public pose fields, and build a world
 * matrix from them on demand. Subclasses supply Update. Transform caches the matrix and rebuilds
 * it when position, orientation or rotation differs from the stored previous values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace RotorMania
{
    public abstract class GameObject
    {
        public Vector3 position = Vector3.Zero;
        public Vector3 orientation = Vector3.Zero;
        public Vector3 rotation = Vector3.Zero;
        public float scale = 1.0f;
        public Color color = Color.Gray;
        /// <summary>
        /// Seeded at -1 so the first Transform read sees a change from the zero defaults and builds
        /// the matrix.
        /// </summary>
        private Vector3 previousPosition = new Vector3(-1, -1, -1), previousOrientation = new Vector3(-1, -1, -1), previousRotation = new Vector3(-1, -1, -1);
        private Matrix transform = Matrix.Identity;

        internal Model model;
        internal Texture2D texture;

        public GameObject(Model model)
        {
            this.model = model;
        }

        public abstract void Update(GameTime time);
        
        public virtual Matrix Transform
        {
            get
            {
                if (!previousPosition.Equals(position) ||
                    !previousOrientation.Equals(orientation) ||
                    !previousRotation.Equals(rotation))
                {
                    transform = Matrix.CreateFromYawPitchRoll(orientation.Y, orientation.X, orientation.Z) *
                                Matrix.CreateScale(scale) *
                                Matrix.CreateTranslation(position);

                    // Multiplied after the translation, so rotation turns the object around the
                    // world origin rather than around its own center.
                    transform *= Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z);
                }

                previousPosition = position;
                previousOrientation = orientation;

                return transform;
            }
        }
    }
}
