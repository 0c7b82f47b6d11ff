/*
 * Shared tuning values for the game: a palette of six colors with matching names, plate and
 * pointer limits derived from the palette size, a camera zoom range, and movement speeds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RotorMania
{
    public sealed class Constants
    {
        public Constants()
        {
        }

        public static readonly long RepeatRate = 3 * 1000 * 1000;

        public static readonly Color[] Colors = new Color[] { Color.DarkRed, Color.SkyBlue, Color.Orange, Color.DarkGreen, Color.Purple, Color.DarkBlue };
        /// <summary>
        /// Names line up with Colors by index.
        /// </summary>
        public static readonly String[] Descriptions = new string[] { "DarkRed", "SkyBlue", "Orange", "DarkGreen", "Purple", "DarkBlue" };

        public static readonly int MaxColors = Colors.Length;
        /// <summary>
        /// One more plate than colors, so 6 colors give 7 plates.
        /// </summary>
        public static readonly int MaxPlates = MaxColors + 1;

        public static readonly float VerticalStep = 10.0f;
        public static readonly float MinPointerPos = 0.0f;
        /// <summary>
        /// Pointer travel top is 10 * (7 - 1) = 60.
        /// </summary>
        public static readonly float MaxPointerPos = Constants.VerticalStep * (MaxPlates - 1);
        public static readonly float Radius = 20.0f;

        public static readonly float CameraMinZoom = -400.0f;
        /// <summary>
        /// Zoom spans -400 to -200.
        /// </summary>
        public static readonly float CameraMaxZoom = CameraMinZoom + 200;

        public static readonly float Tolerance = 0.5f;

        public static readonly float RotationSpeedNormal = 0.05f;
        public static readonly float SlideSpeedNormal = 1.0f;
    }
}
