/*
 * Widens a Drawable's visible source slice over time and keeps the container's collision width
 * equal to the revealed width.
 */
using Microsoft.Xna.Framework;
namespace Caos
{
    class ImageRevealer : Component
    {
        Drawable d;
        float width;
        float incrRatio;
        public ImageRevealer(Drawable d, float incrRatio)
        {
            this.d = d;
            width = 0f;
            this.incrRatio = incrRatio;
        }

        public override void Update(GameTime gameTime)
        {
            // SRect width is in source pixels, so the scaled width is divided by ratioW.
            if(width <= d.SingleWidthE) { 
                 d.SRect = new Rectangle(d.SRect.X, d.SRect.Y, (int) (width / Settings.ratioW), d.SRect.Height);
                 // Growth is incrRatio screen pixels per elapsed millisecond; e.g. 0.5 over 16 ms
                 // adds 8.
                 width += gameTime.ElapsedGameTime.Milliseconds * incrRatio;
            }
            else
            {
                // Clamps to the full scaled slice width once it is exceeded.
                width = d.SingleWidthE;
            }
            Container.CollisionRectangle = new Rectangle((int)Container.NewPosition.X, (int)Container.NewPosition.Y, (int)width, Container.CollisionRectangle.Height);
        }

        public override void Draw()
        {

        }
    }
}
