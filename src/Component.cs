/*
 * Base for per-object behaviours; the owning GameObject sets Container and calls Update and Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Caos
{
    abstract class Component
    {
        public GameObject Container;

        public abstract void Update(GameTime gameTime);
        public abstract void Draw();
    }
}
