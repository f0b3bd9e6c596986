/*
 * Command-line example that watches the folder named by the first argument, optionally narrowed by
 * the filter in the second and including subfolders, printing each created, changed and renamed
 * event. All handlers are attached before Run is set to true, and Run is set back to false once
 * Enter is pressed.
 */
using System;

namespace ValvoTra.Example
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: ValvoTra.Example FOLDER [FILTER]");
                return 1;
            }
            ValvoTra watcher = new ValvoTra();
            try
            {
                // An ArgumentException from setting Path, as the tests expect for a missing
                // folder, is printed and the program exits with code 1.
                watcher.Path = args[0];
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
            if (args.Length > 1)
                watcher.Filter = args[1];
            watcher.IncludeSubdir = true;
            watcher.Filechanged += (Fullpath, filename) => Console.WriteLine("Changed: " + filename + " (" + Fullpath + ")");
            watcher.Filecreated += (Fullpath, Filename) => Console.WriteLine("Created: " + Filename + " (" + Fullpath + ")");
            watcher.Filerenamed += (Fullpath, filename, OldFullpath, Oldname) => Console.WriteLine("Renamed: " + Oldname + " -> " + filename + " (" + Fullpath + ")");
            // Notice is registered as an object, not a delegate, so its Filecreated method is
            // called on a create as well as the lambda above.
            watcher.AddFilecreated(new Notice());
            watcher.Run = true;
            Console.WriteLine("Watching " + watcher.Path + "; press Enter to stop.");
            Console.ReadLine();
            watcher.Run = false;
            return 0;
        }
    }

    // Reached late-bound, by the name of its method, through AddFilecreated.
    public class Notice
    {
        public void Filecreated(string Fullpath, string Filename)
        {
            Console.WriteLine("Notice: " + Filename + " was created");
        }
    }
}
