/*
 * Fires one straight-moving projectile per press of the shoot key, spawned at the right edge and
 * vertical middle of the container. The shot is a GameObject with a Drawable, a MovementAuto
 * carrying moveSpeed and a Projectile with the given damage, and is added to the container's
 * MiniGame. hasShooted blocks repeat shots until the key is seen up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class LineShoot : Component
    {

        Keys shootKey;
        int nParentSingleWidth;
        int nParentHeight;
        int damage;
        float moveSpeed;
        bool hasShooted;


        public LineShoot(Keys shootKey, int nParentSingleWidth, int nParentHeight, float moveSpeed, int damage)
        {
            this.shootKey = shootKey;
            this.nParentSingleWidth = nParentSingleWidth;
            this.nParentHeight = nParentHeight;
            this.moveSpeed = moveSpeed;
            this.damage = damage;
        }
        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            if (keyboard.IsKeyDown(shootKey))
            {
                if (!hasShooted)
                {
                    hasShooted = true;
                    Texture2D projectile = Container.MiniGame.DefaultPrjTxt;
                    // Offsets are in screen pixels; dividing by the ratios undoes the scaling that
                    // the GameObject constructor applies, and subtracting half the texture height
                    // centres the shot on the container's middle.
                    Vector2 newPosition = Container.NewPosition + new Vector2((float)nParentSingleWidth, (float)nParentHeight / 2);
                    newPosition.X = newPosition.X / Settings.ratioW;
                    newPosition.Y = newPosition.Y / Settings.ratioH;
                    newPosition.Y = newPosition.Y - projectile.Height / 2f;
                    int eWidth = (int)((float)projectile.Width * Settings.ratioW);
                    int eHeight = (int) ((float)projectile.Height * Settings.ratioH);
                    if (eWidth == 0) eWidth = 1;
                    if (eHeight == 0) eHeight = 1;
                    GameObject shootObj = new GameObject(newPosition, 0, new Rectangle((int)newPosition.X, (int)newPosition.Y, projectile.Width, projectile.Height));
                    // The Drawable goes first, since MovementAuto and Projectile cast
                    // mComponents[0] to Drawable.
                    shootObj.AddComponent(new Drawable("prj", projectile));
                    // MovementAuto scales moveSpeed by ratioW and moves the shot horizontally by
                    // that many pixels per millisecond.
                    shootObj.AddComponent(new MovementAuto(moveSpeed));
                    shootObj.AddComponent(new Projectile(damage));
                    Container.MiniGame.AddGameObject(shootObj);
                }
            }
            else if (Keyboard.GetState().IsKeyUp(shootKey))
            {
                hasShooted = false;
            }
        }

        public override void Draw()
        {
            
        }
    }
}
