/*
 * Fires one sine-wave projectile per press of the shoot key, spawned at the right edge and
 * vertical middle of its container. The shot carries a Drawable, a MovementSin built from the
 * spawn position, and a Projectile, and is added to the container's MiniGame. wasPressed blocks
 * repeat shots until the key is released.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class SinShoot : Component
    {

        Keys shootKey;
        int nParentSingleWidth;
        int nParentHeight;
        int damage;
        float moveSpeed;
        bool wasPressed;
        float width;
        float height;
        int offset;

        public SinShoot(Keys shootKey, int nParentSingleWidth, int nParentHeight, float moveSpeed, int damage, float width, float height, int offset)
        {
            this.shootKey = shootKey;
            this.nParentSingleWidth = nParentSingleWidth;
            this.nParentHeight = nParentHeight;
            this.moveSpeed = moveSpeed;
            this.damage = damage;
            this.width = width;
            this.height = height;
            this.offset = offset;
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
                    // Screen-pixel offsets are divided by the ratios because GameObject's
                    // constructor scales them again.
                    Vector2 newPosition = Container.NewPosition + new Vector2(nParentSingleWidth, (float)nParentHeight / 2);
                    newPosition.X = newPosition.X / Settings.ratioW;
                    newPosition.Y = newPosition.Y / Settings.ratioH;
                    newPosition.Y = newPosition.Y - projectile.Height / 2f;
                    GameObject shootObj = new GameObject(newPosition, 0, new Rectangle((int)newPosition.X, (int)newPosition.Y, projectile.Width, projectile.Height));
                    shootObj.AddComponent(new Drawable("SinShoot", projectile));
                    // width becomes the wave frequency and height its amplitude, while offset
                    // shifts only the vertical centre. shootObj.NewPosition is read after
                    // construction, so startPos is the scaled spawn point.
                    shootObj.AddComponent(new MovementSin(moveSpeed, shootObj.NewPosition, width, height, new Vector2(0, offset)));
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
