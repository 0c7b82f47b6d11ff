/*
 * Enum of the four directions; its values carry no vector data.
 */
using Microsoft.Xna.Framework;

namespace RotorMania
{
    public enum Direction { Up, Down, Left, Right }
}
