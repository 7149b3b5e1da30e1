/*
 * On each new press of the shoot key, spawns a projectile at the right edge and vertical middle of
 * its container. The shot gets a Drawable first, then a MovementJump for a ballistic path that the
 * kick key can turn into a slide, then a Projectile, and is added to the container's MiniGame.
 * wasPressed stops a held key from firing every frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class JumpShoot : Component
    {
        Keys shootKey;
        Keys kickKey;
        int nParentSingleWidth;
        int nParentHeight;
        int damage;
        float moveSpeed;
        bool wasPressed;
        float gravity;
        float vel0;
        public JumpShoot(Keys shootKey, Keys kickKey, int nParentSingleWidth, int nParentHeight, float moveSpeed, int damage, float gravity, float vel0)
        {
            this.shootKey = shootKey;
            this.nParentSingleWidth = nParentSingleWidth;
            this.nParentHeight = nParentHeight;
            this.moveSpeed = moveSpeed;
            this.damage = damage;
            this.gravity = gravity;
            this.vel0 = vel0;
            this.kickKey = kickKey;
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            if (keyboard.IsKeyDown(shootKey))
            {
                if (!wasPressed)
                {
                    wasPressed = true;
                    Texture2D projectile = Container.MiniGame.DefaultPrjTxt;
                    // The spawn point is computed in screen pixels, then divided by the ratios
                    // because GameObject's constructor multiplies them back; e.g. a container at
                    // (300, 200) with width 40, height 60 and ratios 0.5 gives (680, 460) before
                    // the half-height shift.
                    Vector2 newPosition = Container.NewPosition + new Vector2(nParentSingleWidth, (float)nParentHeight / 2);
                    newPosition.X = newPosition.X / Settings.ratioW;
                    newPosition.Y = newPosition.Y / Settings.ratioH;
                    newPosition.Y = newPosition.Y - projectile.Height / 2f;
                    GameObject shootObj = new GameObject(newPosition, 0, new Rectangle((int)newPosition.X, (int)newPosition.Y, projectile.Width, projectile.Height));
                    // The Drawable must come first, since other components cast mComponents[0] to
                    // Drawable.
                    shootObj.AddComponent(new Drawable("JumpShoot", projectile));
                    shootObj.AddComponent(new MovementJump(kickKey, new Vector2(vel0,  -1), new Vector2(0f, gravity)));
                    shootObj.AddComponent(new Projectile(damage));
                    Container.MiniGame.AddGameObject(shootObj);
                }
            }
            else if (Keyboard.GetState().IsKeyUp(shootKey) && wasPressed)
            {
                wasPressed = false;
            }
        }

        public override void Draw()
        {

        }
    }
}
