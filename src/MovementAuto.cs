/*
 * Moves its container at a constant speed in screen pixels per millisecond, either horizontally
 * or, in vertical mode, upward until it reaches the top edge. The collision box is moved to the
 * new position each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class MovementAuto : Component
    {
        protected float speed;
        public MovementAuto(float s)
        {
            speed = s * Settings.ratioW;
        }

        bool IsVertical;
        public MovementAuto(float s, bool b)
        {
            speed = s * Settings.ratioW;
            IsVertical = b;
        }

        public override void Update(GameTime gameTime)
        {
            Container.OldPosition = Container.NewPosition;

            // Vertical movement stops once Y is 0 or less; horizontal movement always continues.
            if (Container.NewPosition.Y > 0 || !IsVertical)
            {
                if (!IsVertical)
                {
                    Container.NewPosition = new Vector2(Container.NewPosition.X + speed * gameTime.ElapsedGameTime.Milliseconds, Container.NewPosition.Y);
                }
                else
                {
                    Container.NewPosition = new Vector2(Container.NewPosition.X, Container.NewPosition.Y - speed * gameTime.ElapsedGameTime.Milliseconds);
                }
            }
            // Wrap for objects at Y 0: once an object is fully off the left edge, X jumps one
            // slice width to the right, e.g. width 100 at X -100 becomes X 100. This needs a
            // Drawable at mComponents[0].
            if (Container.NewPosition.X <= -((Drawable)Container.mComponents[0]).SingleWidthE && Container.NewPosition.Y == 0)
            {
                Container.NewPosition.X = ((Drawable)Container.mComponents[0]).SingleWidthE;
            }
            Container.CollisionRectangle = new Rectangle((int)Container.NewPosition.X, (int)Container.NewPosition.Y, Container.CollisionRectangle.Width, Container.CollisionRectangle.Height);
        }

        public override void Draw()
        {

        }
    }
}
