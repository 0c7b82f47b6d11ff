/*
 * Concrete GameObject whose Update does nothing, so it keeps the base Transform; the parameterless
 * form passes a null model.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RotorMania
{
    public class DefaultGameObject : GameObject
    {
        public DefaultGameObject()
            : base(null)
        {  }

        public DefaultGameObject(Model model)
            : base(model)
        { }

        public override void Update(GameTime time)
        { }
    }
}
