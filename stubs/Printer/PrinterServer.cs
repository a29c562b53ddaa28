// Stand-in for the Melvivio printer: a device that cannot be had here. It listens on a loopback
// address, stores each print job sent to it and reads the job back with MelvivioFileFormat.
using System;
using System.IO;
using System.Net;
using System.Threading;
using tangible.Melvivio;

namespace Printer
{
  public class PrinterServer : IDisposable
  {
    private readonly HttpListener listener = new HttpListener();
    private readonly string folder;

    public PrinterServer(string address, int port, string folder)
    {
      this.folder = Directory.CreateDirectory(folder).FullName;
      listener.Prefixes.Add("http://" + address + ":" + port + "/");
    }

    public void Start()
    {
      listener.Start();
      new Thread(Listen) { IsBackground = true }.Start();
    }

    private void Listen()
    {
      while (listener.IsListening)
      {
        HttpListenerContext context;
        try
        {
          context = listener.GetContext();
        }
        catch (Exception)
        {
          return;
        }
        var path = Path.Combine(folder, Path.GetFileName(Uri.UnescapeDataString(context.Request.Url.AbsolutePath)));
        using (var file = File.Create(path))
          context.Request.InputStream.CopyTo(file);
        try
        {
          using (var stream = File.OpenRead(path))
          {
            var job = new RandomAccessMelvivioFileFormat(stream);
            var metadata = job.Metadata;
            Console.WriteLine("Received {0}: {1} frames, {2} layers of {3} µm, {4}x{5} px, job type {6}, {7} ml",
              Path.GetFileName(path), job.FrameCount, metadata.SliceCount, metadata.SliceHeight_In_Micrometers,
              metadata.ProjectorResolution_X, metadata.ProjectorResolution_Y, metadata.JobType, metadata.Volume_In_Milliliter);
          }
          context.Response.StatusCode = 200;
        }
        catch (Exception ex)
        {
          Console.WriteLine("Received {0}: unreadable ({1})", Path.GetFileName(path), ex.Message);
          context.Response.StatusCode = 400;
        }
        context.Response.Close();
      }
    }

    public void Dispose()
    {
      listener.Close();
    }
  }
}
