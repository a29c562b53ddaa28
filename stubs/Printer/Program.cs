// Stand-in for the Melvivio printer: usage Printer address port folder
using System;
using System.Threading;

namespace Printer
{
  static class Program
  {
    static int Main(string[] args)
    {
      if (args.Length != 3)
      {
        Console.WriteLine("usage: Printer address port folder");
        return 1;
      }
      using (var server = new PrinterServer(args[0], int.Parse(args[1]), args[2]))
      {
        server.Start();
        Console.WriteLine("Printer listening on {0}:{1}, storing jobs in {2}; Ctrl+C stops it.", args[0], args[1], args[2]);
        Thread.Sleep(Timeout.Infinite);
      }
      return 0;
    }
  }
}
