using Microsoft.Xna.Framework;

namespace Caos
{
    /// <summary>
    /// On hitting any other object with a non-empty hitbox, removes both. A hit on the object whose
    /// first Drawable is named "P1" loses the round.
    /// </summary>
    class Projectile : Component
    {
        int damage;
        public Projectile(int damage)
        {
            this.damage = damage;
        }
        public override void Update(GameTime gameTime)
        {
            foreach (GameObject gObj in Container.MiniGame.GameObjects)
            {
                //se a colisão é diferente de empty e é interseção da hitbox e o gameobject for diferente dele proprio
                if (gObj.CollisionRectangle != Rectangle.Empty && gObj.CollisionRectangle.Intersects(Container.CollisionRectangle) && gObj != Container)
                {
                    //verififca se acerta no jogador 1
                    if (((Drawable)gObj.mComponents[0]).Name.Equals("P1"))
                    {
                        Container.MiniGame.levelInstance.Stop();
                        ((Game1)Container.MiniGame.Game).lose();
                    }

                    // The break leaves the loop right after the list changes, so enumeration never
                    // continues over a modified list.
                    Container.MiniGame.GameObjects.Remove(gObj);
                    Container.MiniGame.GameObjects.Remove(Container);
                    break;
                }
            }
        }

        public override void Draw()
        {

        }
    }
}
