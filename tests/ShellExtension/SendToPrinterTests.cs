using System;
using System.IO;
using System.Linq;
using Printer;
using T3DShellExtension;
using tangible.Melvivio.PrinterCommunication;
using Xunit;

namespace Melvivio.Tests.ShellExtension
{
  // Needs the hosts entry "127.0.0.5 Melvivio-printer" that README and .ci/run lay down.
  public class SendToPrinterTests : IDisposable
  {
    const string PrinterAddress = "127.0.0.5";
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    readonly PrinterServer printer;

    public SendToPrinterTests()
    {
      // The form takes its port from settings, so it is set to the port the server listens on.
      T3DShellExtension.Properties.Settings.Default.PrinterPort = 18733;
      printer = new PrinterServer(PrinterAddress, 18733, Path.Combine(dir, "printer"));
      printer.Start();
    }

    public void Dispose()
    {
      printer.Dispose();
      Directory.Delete(dir, true);
    }

    [Fact]
    public void FinderFindsOnlyHostsNamedMelvivio()
    {
      var found = new PrinterFinder().Run("127.0.0.");
      Assert.Equal(new[] { PrinterAddress }, found);
    }

    [Fact]
    public void FormSendsEveryFileToThePrinterAndReportsFailures()
    {
      var frames = new[] { new bool[12], new bool[12] };
      var first = T3dBuilder.Write(dir, "first.t3d", T3dBuilder.File(T3dBuilder.Png(8, 8), T3dBuilder.Job(2), T3dBuilder.Gif(frames)));
      var second = T3dBuilder.Write(dir, "second.t3d", T3dBuilder.File(T3dBuilder.Png(4, 4), T3dBuilder.Job(1), T3dBuilder.Gif(frames[0])));
      // Three bytes that cannot be read as a job.
      var broken = T3dBuilder.Write(dir, "broken.t3d", new byte[] { 1, 2, 3 });

      using (var form = new FormSendtoPrinter { Files = new[] { first, second, broken } })
      {
        form.SendFiles(PrinterAddress);
        // Results follow file order, and the unreadable file is reported without stopping the
        // other sends.
        Assert.Equal(new[] { "first.t3d: sent", "second.t3d: sent", "broken.t3d: not a readable print job" }, form.listBoxResults.Items.Cast<string>());
        // The server stores each received file under its own name in the printer folder, byte for
        // byte.
        Assert.Equal(File.ReadAllBytes(first), File.ReadAllBytes(Path.Combine(dir, "printer", "first.t3d")));
        Assert.Equal(File.ReadAllBytes(second), File.ReadAllBytes(Path.Combine(dir, "printer", "second.t3d")));

        form.Files = new[] { first };
        form.SendFiles("127.0.0.9");
        Assert.StartsWith("first.t3d: failed", form.listBoxResults.Items.Cast<string>().Last());
      }
    }
  }
}
