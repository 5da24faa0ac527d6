// Stands in for the game's backend server: the console start (port from args[0], 0 = any free one).
namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            using BackendServer server = BackendServer.Start(port);
            Console.WriteLine(server.Origin);
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            // Enter stops; with no console input (end of stream) only Ctrl+C does.
            new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
            stop.Wait();
        }
    }
}
