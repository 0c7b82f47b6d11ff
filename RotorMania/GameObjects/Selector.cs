/*
 * Bobbing selector marker: Update advances a phase and writes a vertically oscillating
 * animatedPosition from position. Transform then builds its matrix from that animated point
 * instead of position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RotorMania.GameObjects
{
    public sealed class Selector : DefaultGameObject
    {
        private float alpha;
        private static readonly float RotationSpeed = 0.02f;
        private static readonly float Amplitude = 3f;

        public Vector3 animatedPosition;
        private Vector3 temp;
        public int level = 1;

        public Selector(Model model) : base(model)
        {
            orientation.X = -MathHelper.PiOver2;
            position = new Vector3(0f, 0f, 0f);
            temp = position;
            color = Color.SkyBlue;
        }

        public override void Update(GameTime time)
        {
            // RotationSpeed is below TwoPi, so this adds 0.02 each update, and alpha is not
            // wrapped.
            alpha += RotationSpeed % MathHelper.TwoPi;

            // Cos(alpha * 5) advances 0.1 rad per update, a cycle of about 63 updates, with Y
            // between position.Y + 2 and position.Y + 8.
            animatedPosition.Y = position.Y + 5f + Amplitude * (float)Math.Cos(alpha * 5);
            animatedPosition.X = position.X;
            animatedPosition.Z = position.Z;
        }

        public override Matrix Transform
        {
            get
            {
                Matrix mat =
                                Matrix.CreateFromYawPitchRoll(orientation.Y, orientation.X, orientation.Z) *
                                Matrix.CreateScale(scale) *
                                Matrix.CreateTranslation(animatedPosition);

                return mat;
            }
        }

    }
}
