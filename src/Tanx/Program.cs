namespace Tanx
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (TanxGame game = new TanxGame())
            {
                game.Run();
            }
        }
    }
#endif
}
