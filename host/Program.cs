// The host (plays Unity's part, not Unity's code): reads commands from standard input, one a line,
// and hands them to a Session. Usage: dotnet run --project host [-- --seed N]
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int seed = 1;
            for (int i = 0; i + 1 < args.Length; i++) {
                if (args[i] == "--seed" && !int.TryParse(args[i + 1], out seed)) {
                    Console.Error.WriteLine("usage: Host [--seed N]");
                    return 2;
                }
            }
            var session = new Session(seed, Console.Out);
            string line;
            while (!session.Finished && (line = Console.ReadLine()) != null) {
                session.Execute(line);
            }
            Console.Out.Flush();
            return 0;
        }
    }
}
