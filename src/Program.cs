using System.Windows.Forms;

namespace nodes
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            mainform gameform = new mainform();
            gameform.Show();
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
#endif
}
