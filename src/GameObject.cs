/*
 * Holds an object's screen position, collision box and ordered component list, and forwards Update
 * and Draw to the components in insertion order. Positions given to the constructor are in
 * unscaled layout units and are stored multiplied by the Settings ratios, so components work in
 * screen pixels. AddComponent links each component back through Container, which components need
 * before they run.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Caos
{
    class GameObject
    {
        public Vector2 NewPosition;
        public Vector2 OldPosition;
        public float Rotation;
        public Rectangle CollisionRectangle;
        public List<Component> mComponents;
        public MiniGame MiniGame;

        /// <summary>
        /// Only the width and height of collisionRectangle are used; its corner comes from the
        /// scaled position. E.g. position (100, 50) with ratios 0.5 gives (50, 25); sizes that
        /// scale to 0 become 1.
        /// </summary>
        public GameObject(Vector2 newPosition, float rotation, Rectangle collisionRectangle)
        {
            NewPosition.X = newPosition.X * Settings.ratioW;
            NewPosition.Y = newPosition.Y * Settings.ratioH;
            this.OldPosition = NewPosition;
            this.Rotation = rotation;
            CollisionRectangle = new Rectangle();
            CollisionRectangle.X = (int)NewPosition.X;
            CollisionRectangle.Y = (int)NewPosition.Y;
            CollisionRectangle.Height = (int)(collisionRectangle.Height * Settings.ratioH);
            CollisionRectangle.Width = (int)(collisionRectangle.Width * Settings.ratioW);
            if (CollisionRectangle.Height == 0) CollisionRectangle.Height = 1;
            if (CollisionRectangle.Width == 0) CollisionRectangle.Width = 1;
            mComponents = new List<Component>();
        }


        /// <summary>
        /// The index loop re-reads Count, so components added during the pass are updated too.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < mComponents.Count; i++)
            {
                mComponents[i].Update(gameTime);
            }
        }

        public void Draw()
        {
            foreach (Component c in mComponents)
            {
                c.Draw();
            }
        }

        public void AddComponent(Component component)
        {
            mComponents.Add(component);
            component.Container = this;
        }
        public void RemoveComponent(Component component)
        {
            mComponents.Remove(component);
            component.Container = null;
        }
    }
}
