using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using tangible.Melvivio;
using tangible.Melvivio.PrinterCommunication;

namespace T3DShellExtension
{
  public class FormSendtoPrinter : Form
  {
    internal ListBox listBoxPrinters = new ListBox { Dock = DockStyle.Top, Height = 90 };
    internal TextBox textBoxAddress = new TextBox { Dock = DockStyle.Top };
    internal Button buttonSend = new Button { Dock = DockStyle.Top, Text = "Send" };
    internal ListBox listBoxResults = new ListBox { Dock = DockStyle.Fill };
    internal Thread finderThread;

    public IEnumerable<string> Files { get; set; }

    public FormSendtoPrinter()
    {
      Text = "Send to Melvivio";
      Size = new Size(400, 340);
      Icon = Properties.Resources.Melvivio;
      // With docking, the last control added with Top sits at the top. From top to bottom the form
      // therefore shows the printer label, the printer list, the address label, the address box
      // and the button, and the results list fills what remains.
      Controls.Add(listBoxResults);
      Controls.Add(buttonSend);
      Controls.Add(textBoxAddress);
      Controls.Add(new Label { Dock = DockStyle.Top, Text = "Address:", Height = 16 });
      Controls.Add(listBoxPrinters);
      Controls.Add(new Label { Dock = DockStyle.Top, Text = "Printers found:", Height = 16 });

      listBoxPrinters.SelectedIndexChanged += (sender, args) =>
      {
        if (listBoxPrinters.SelectedItem is string)
          textBoxAddress.Text = (string)listBoxPrinters.SelectedItem;
      };
      buttonSend.Click += (sender, args) => SendFiles(textBoxAddress.Text.Trim());
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      listBoxPrinters.Items.Add("Searching...");
      // PrinterFinder.Run blocks until every ping is answered, so it runs beside the message loop.
      finderThread = new Thread(() =>
      {
        List<string> found;
        try
        {
          found = new PrinterFinder().Run(Properties.Settings.Default.PrinterIpBase);
        }
        catch (Exception)
        {
          // If the search throws, the form shows it as finding no printer.
          found = new List<string>();
        }
        // BeginInvoke needs a window handle, so without one the results are not posted.
        if (IsHandleCreated)
          BeginInvoke(new Action(() => ShowPrinters(found)));
      }) { IsBackground = true };
      finderThread.Start();
    }

    private void ShowPrinters(List<string> found)
    {
      listBoxPrinters.Items.Clear();
      if (found.Count == 0)
        listBoxPrinters.Items.Add("No printer found.");
      foreach (var ip in found)
        listBoxPrinters.Items.Add(ip);
      // Selecting the first address raises SelectedIndexChanged, which fills the address box.
      if (found.Count > 0)
        listBoxPrinters.SelectedIndex = 0;
    }

    internal void SendFiles(string address)
    {
      if (String.IsNullOrEmpty(address))
      {
        listBoxResults.Items.Add("No printer address.");
        return;
      }
      // If Files is null, nothing is sent.
      foreach (var file in Files ?? Enumerable.Empty<string>())
      {
        var name = Path.GetFileName(file);
        byte[] bytes;
        try
        {
          bytes = File.ReadAllBytes(file);
          // The file is parsed only as a check. A file that fails to read or parse is reported and
          // skipped, and is never uploaded.
          using (var stream = new MemoryStream(bytes))
            new MelvivioFileFormat(stream);
        }
        catch (Exception)
        {
          listBoxResults.Items.Add(name + ": not a readable print job");
          continue;
        }
        try
        {
          using (var client = new WebClient())
            client.UploadData(
              "http://" + address + ":" + Properties.Settings.Default.PrinterPort + "/" + Uri.EscapeDataString(name),
              "PUT", bytes);
          listBoxResults.Items.Add(name + ": sent");
        }
        catch (Exception ex)
        {
          // An upload failure is reported for that file only, and the loop goes on to the next
          // file.
          listBoxResults.Items.Add(name + ": failed (" + ex.Message + ")");
        }
      }
    }
  }
}
