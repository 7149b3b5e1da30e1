/*
 * A collision trigger. On each update it looks for another object whose non-empty collision
 * rectangle overlaps its container's; on a hit it switches both given Drawables and removes itself
 * from its container.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;

namespace Caos
{
    class StaticPhysic : Component
    {
        private Drawable p1Drawable;
        private Drawable p2Drawable;
        public StaticPhysic(Drawable p1Drawable, Drawable p2Drawable)
        {
            this.p1Drawable = p1Drawable;
            this.p2Drawable = p2Drawable;
        }

        public override void Update(GameTime gameTime)
        {
            Console.WriteLine(Container.NewPosition.X);
            foreach (GameObject obj in Container.MiniGame.GameObjects)
            {
                // Objects with an empty rectangle, such as backgrounds, are skipped, and so is the
                // container itself.
                if (obj.CollisionRectangle != Rectangle.Empty && obj.CollisionRectangle.Intersects(Container.CollisionRectangle) && obj != Container)
                {
                    p1Drawable.Change();
                    p2Drawable.Change();
                    Container.RemoveComponent(this);
                    break;
                }
            }
        }

        public override void Draw()
        {
            
        }
    }
}
