using System;
using System.Xml.Serialization;

namespace RotorMania
{
    /// <summary>
    /// The puzzle: plates stacked on silos. A silo's slot at a plate's height is the very slot
    /// object that the plate holds for that silo.
    /// </summary>
    public sealed class Rotor
    {
        public Plate[] plates;

        /// <summary>
        /// Rebuilt from the plates by Init, so it is not saved.
        /// </summary>
        [XmlIgnore]
        public Silo[] silos;

        /// <summary>
        /// For the XmlSerializer; Init must run once the plates are loaded.
        /// </summary>
        public Rotor()
        {
        }

        public Rotor(Plate[] plates)
        {
            this.plates = plates;
            Init();
        }

        /// <summary>
        /// Joins the silos to the plates' slots and selects silo 0, where the pointer starts.
        /// </summary>
        public void Init()
        {
            silos = new Silo[Constants.MaxColors];
            for (int color = 0; color < Constants.MaxColors; color++)
            {
                silos[color] = new Silo();
                for (int plate = 0; plate < plates.Length; plate++)
                {
                    silos[color].slots[plate] = plates[plate].slots[color];
                }
            }
            silos[0].IsSelected = true;
        }

        public Silo SelectedSilo
        {
            get { return Array.Find(silos, silo => silo.IsSelected); }
        }

        /// <summary>
        /// True when every silo holds one colour: the puzzle is solved.
        /// </summary>
        public bool IsUniform
        {
            get { return Array.TrueForAll(silos, silo => silo.IsUniform); }
        }
    }
}
