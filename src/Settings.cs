/*
 * Holds values shared across the game: screen size and fullscreen from the config, the audio
 * switch, the two player keys, the exit and reset keys, and the layout scale ratios.
 */
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    static class Settings
    {
        public static int Width;     

        public static int Height;

        public static bool Fullscreen;

        public static bool isAudio = true; 
        public static Keys P1Tasto = Keys.A;
        public static Keys P2Tasto = Keys.L;
        public static Keys PEsci = Keys.Escape;
        public static Keys PReset = Keys.P;
        public static float ratioW;
        public static float ratioH;
 
    }
}
