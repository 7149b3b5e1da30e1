/*
 * A named group of screen elements with one switch for input (IsEnabled) and one for drawing
 * (IsVisible). Show and Hide set both flags together, and callers read them to decide whether to
 * handle or draw the group.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;

namespace Caos
{
    public class Menu
    {
        public Dictionary<string, Drawable2D> Drawables;

        public bool IsEnabled { get; set; }
        public bool IsVisible { get; set; }

        public bool indietro { get; private set; }

        public Menu()
        {
            Drawables = new Dictionary<string, Drawable2D>();


        }

        public void AddDrawable2D(String s, Drawable2D drawable)
        {
            // Dictionary.Add throws on a duplicate key, so each name must be unique within a menu.
            Drawables.Add(s, drawable);
        }

        public void DrawDrawables()
        {
            foreach (Drawable2D d in Drawables.Values)
            {
                d.Draw();
            }
        }

        public void Resize()
        {
            foreach (Drawable2D d in Drawables.Values)
            {
                d.Refresh();
            }
        }

        public void Show()
        {
            IsEnabled = true;
            IsVisible = true;
        }

        public void Hide()
        {
            IsEnabled = false;
            IsVisible = false;
        }
    }
}
