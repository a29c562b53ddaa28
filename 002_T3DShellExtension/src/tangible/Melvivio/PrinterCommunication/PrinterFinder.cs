using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Net.Sockets;

namespace tangible.Melvivio.PrinterCommunication
{
  /// <summary>
  /// This class attempts to discover a Melvivio on the local network
  /// </summary>
  internal class PrinterFinder
  {
    private const string PrinterNetworkName = "Melvivio";
    private CountdownEvent countdown;
    private int upCount = 0;
    private object lockObj = new object();
    private List<string> results;

    /// <summary>
    /// Discovers existing printers by pinging all possible ip addresses of the local network
    /// </summary>
    /// <param name="ipBase">e.g. 192.168.0.x, pass null to automatically use the local network</param>
    /// <returns>A list of possible printers found</returns>
    internal List<string> Run(string ipBase = null)
    {
      results = new List<string>();
      if (String.IsNullOrEmpty(ipBase))
      {
        ipBase = GetActiveIP();
      }
      if (ipBase != null)
      {
        // The count starts at one so it cannot reach zero while pings are still being queued; the
        // extra count is released after the loop.
        countdown = new CountdownEvent(1);
        // Hosts 1 to 254 only, skipping the network address (.0) and broadcast (.255) of a /24
        // network.
        for (var i = 1; i < 255; i++)
        {
          var ip = ipBase + i.ToString();
          var ping = new Ping();

          ping.PingCompleted += PingCompleted;
          countdown.AddCount();
          // The ip travels as UserState so the completion handler knows which host answered.
          ping.SendAsync(ip, 2000, ip);
        }
        countdown.Signal();
        // Blocks until every ping has completed or timed out after 2000 ms.
        countdown.Wait();
      }

      return results;
    }

    private string GetActiveIP()
    {
      // Taken from 
      // http://www.codeproject.com/Tips/490373/How-to-Get-Subnet-Mask-and-Gateway-IP-Address-from

      IPGlobalProperties computerProperties = IPGlobalProperties.GetIPGlobalProperties();
      foreach (TcpConnectionInformation con in computerProperties.GetActiveTcpConnections())
      {
        if (con.LocalEndPoint.AddressFamily == AddressFamily.InterNetwork &&
            !(con.LocalEndPoint.Address.ToString() == "127.0.0.1") &&
            con.RemoteEndPoint != con.LocalEndPoint)
        {
          var localIp = con.LocalEndPoint.Address.ToString();
          var ipBase = localIp.Substring(0, localIp.LastIndexOf(".") + 1);
          return ipBase;
        }
      }
      return null;
    }

    private void PingCompleted(object sender, PingCompletedEventArgs e)
    {
      var ip = (string)e.UserState;
      if (e.Reply != null && e.Reply.Status == IPStatus.Success)
      {
        // Name lookup failures are swallowed so one bad host cannot stop the scan.
        try
        {
          var entry = Dns.GetHostEntry(ip);  // returns object with DNS information
          var hostnameFound = entry.HostName;
          // A host counts as a printer only if its DNS name starts with the printer's network
          // name.
          if (hostnameFound.StartsWith(PrinterNetworkName))
          {
            lock (lockObj)
            {
              results.Add(ip);
            }
          }
        }
        catch (Exception) { }

        lock (lockObj)
        {
          upCount++;
        }
      }
      ((Ping)sender).Dispose();
      // Must run for every ping, answered or not, or Wait in Run never returns.
      countdown.Signal();
    }
  }
}
