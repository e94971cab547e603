using System;

namespace Start
{
    // The host: loads the first scene and runs the typed commands of standard input.
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Host.Run(line)) break;
            }
            Host.Quit();
        }
    }
}
