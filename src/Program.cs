namespace brainsss
{
    public static class Program
    {
        /// <summary>
        /// Arguments: an optional level number (default 1) and the word "editor" for the graph
        /// editor.
        /// </summary>
        static void Main(string[] args)
        {
            using (TheGame game = new TheGame())
            {
                foreach (string arg in args)
                {
                    if (arg.Equals("editor")) game.isGraphEditor = true;
                    else game.actualLevel = int.Parse(arg);
                }
                game.Run();
            }
        }
    }
}
