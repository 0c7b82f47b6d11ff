/*
 * Builds one blade layer of the rotor at a height set by its index and fills it with slot objects.
 * Every plate except the top one gets a slider-free blade and one coloured cylinder per colour,
 * with the cylinders spaced evenly around the blade's radius and all marked Taken. The top plate
 * uses the slider blade and has no visible cylinders: every slot is NA except slot 0, which is
 * Empty. Rotate turns the blade and its Taken cylinders by the same amount so they stay aligned.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RotorMania
{
    /// <summary>
    /// Represents a blade in the game.
    /// </summary>
    public class Plate : DefaultGameObject
    {
        /// <summary>
        /// Specifies a single slot on a <see cref="Plate"/>.
        /// </summary>
        public class Slot
        {
            /// <summary>
            /// Specifies the type of slot.
            /// </summary>
            public enum Type
            {
                Empty,
                Taken,
                NA
            }

            public Type type;
            /// <summary>
            /// Slots made with the parameterless constructor leave obj null. Slots made from a
            /// model wrap it, even when the model is null.
            /// </summary>
            public DefaultGameObject obj;
            /// <summary>
            /// Specifies the description while hovering over the slot.
            /// </summary>
            public string description;

            public Slot()
            {
            }

            public Slot(Model model)
            {
                obj = new DefaultGameObject(model);
            }

            public override string ToString()
            {
                return description;
            }
        }

        /// <summary>
        /// Holds one entry per colour. The entries stay null unless the index constructor fills
        /// them, so the parameterless Plate has only null slots.
        /// </summary>
        public Slot[] slots = new Slot[Constants.MaxColors];

        public Plate()
        {
        }

        /// <summary>
        /// Creates a new <see cref="Plate"/>.
        /// </summary>
        /// <param name="index">Controls vertical position.</param>
        public Plate(ContentManager content, int index)
        {
            // Only the plate with the highest index counts as the top plate.
            bool isTopPlate = index == Constants.MaxPlates - 1;
            string blade = isTopPlate ? "Meshes\\slider-blade" : "Meshes\\blade";
            model = content.Load<Model>(blade);
            color = new Color(70, 10, 5);
            orientation.X = -MathHelper.PiOver2;

            // Height grows linearly with index. For example, index 2 sits at twice
            // Constants.VerticalStep.
            position.Y = index * Constants.VerticalStep;
            if (!isTopPlate)
            {
                for (int i = 0; i < Constants.MaxColors; i++)
                {
                    slots[i] = new Slot(content.Load<Model>("Meshes\\cylinder"));
                    slots[i].obj.scale = 0.95f;
                    slots[i].obj.orientation.X = -MathHelper.PiOver2;
                    // Cylinders share the plate's height and sit at the blade radius along Z.
                    slots[i].obj.position.Y = position.Y;
                    slots[i].obj.position.Z = Constants.Radius; // add blade radius
                    // Spreads the slots evenly around the circle. With four colours, for example,
                    // the angles would be 0, π/2, π and 3π/2.
                    slots[i].obj.rotation.Y = i * MathHelper.TwoPi / Constants.MaxColors;
                    slots[i].obj.color = Constants.Colors[i];
                    slots[i].description = Constants.Descriptions[i];
                    slots[i].type = Slot.Type.Taken;
                }
            }
            else
            {
                for (int i = 0; i < Constants.MaxColors; i++)
                {
                    slots[i] = new Slot(null);
                    slots[i].type = Slot.Type.NA;
                }

                // The top plate starts with exactly one open slot, at index 0.
                slots[0].type = Slot.Type.Empty;
            }
        }

        /// <summary>
        /// Rotates this <see cref="Plate"/>.
        /// </summary>
        public void Rotate(float inc)
        {
            // Only Taken slots turn with the blade. Empty and NA slots keep their rotation.
            orientation.Y += inc;
            foreach (var slot in slots)
            {
                if (slot.type == Slot.Type.Taken)
                {
                    slot.obj.rotation.Y += inc;
                }
            }
        }

        /// <summary>
        /// Returns string representation of this <see cref="Plate"/>.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var slot in slots)
            {
                // For top-plate slots the description is null, so nothing is appended for them and
                // the result holds only the separating spaces.
                sb.Append(slot.ToString());
                sb.Append(' ');
            }
            return sb.ToString();
        }
    }
}
