/*
 * Moves one object straight toward a target by a fixed step each frame, and sets Chase.lose when
 * their collision boxes touch.
 */
using Microsoft.Xna.Framework;

namespace Caos
{
    class Seek : Component
    {
        GameObject Self;
        GameObject Target;
        float speed;
        public Seek(GameObject target, GameObject self, float s)
        {
            Self = self;
            Target = target;
            speed = s;
        }

        public override void Update(GameTime gameTime)
        {
            if(Self.CollisionRectangle.Intersects(Target.CollisionRectangle))
            {
                Chase.lose = true;
            }
            // The step is speed pixels per frame and does not depend on elapsed time; Self is
            // moved, but the collision box below is rebuilt from Container's position.
            Vector2 dif = Self.NewPosition - Target.NewPosition;
            dif.Normalize();
            dif = dif * speed;
            
            Self.NewPosition -= dif;

            Container.CollisionRectangle = new Rectangle((int)Container.NewPosition.X, (int)Container.NewPosition.Y, Container.CollisionRectangle.Width, Container.CollisionRectangle.Height);
        }

        public override void Draw()
        {

        }
    }
}
