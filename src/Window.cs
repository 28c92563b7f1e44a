/*
 * Supplies the game window size, fixed at 1280 by 720, through read-only static properties.
 */
namespace Grand_Class_Melee
{
    class Window
    {
        private static int width = 1280; //Window width
        private static int height = 720; //Window height

        public static int Width
        {
            get { return width; }
        }

        public static int Height
        {
            get { return height; }
        }
    }
}
