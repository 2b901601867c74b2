// Stand-in for the studio's web servers (balance reports, version check, balance update, licence
// check). It is not the real service: one small HttpListener program that takes the game's
// requests as a proxy does, so the game's URLs stay as written and http_proxy points them here.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;

public class GameServer
{
    public string newestVersion = "1.1";
    public string downloadUrl = "http://www.gamestudio.example/games/download/7";
    public int balanceIndex = 2;
    public string balanceData = "orcHealth=1.1,archerRange=0.9";

    /// <summary>
    /// Every line the server printed, accepted records and rejections among them.
    /// </summary>
    public readonly List<string> log = new List<string>();
    private readonly HttpListener listener = new HttpListener();
    private int nextGiid = 1000;

    public static void Main(string[] args)
    {
        GameServer server = new GameServer();
        server.Start(args.Length > 0 ? int.Parse(args[0]) : 8085);
        Console.WriteLine("Game server stand-in listening on port " + (args.Length > 0 ? args[0] : "8085") + "; Ctrl+C stops it.");
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }

    public void Start(int port)
    {
        listener.Prefixes.Add("http://+:" + port + "/");
        listener.Start();
        listener.BeginGetContext(Serve, null);
    }

    public void Stop()
    {
        listener.Close();
    }

    private static string Md5(string text)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }

    private void Print(string line)
    {
        lock (log)
        {
            log.Add(line);
        }
        Console.WriteLine(line);
    }

    private void Serve(IAsyncResult result)
    {
        HttpListenerContext context;
        try
        {
            context = listener.EndGetContext(result);
            listener.BeginGetContext(Serve, null);
        }
        catch (Exception)
        {
            return;
        }
        string path = context.Request.Url.AbsolutePath;
        string giid = context.Request.QueryString["giid"] ?? "0";
        string answer;
        int status = 200;
        if (path.StartsWith("/be/submit/"))
        {
            // The envelope is "<md5>|<record>", the md5 taken over the record and a fixed suffix.
            string envelope = context.Request.QueryString["psd"] ?? "";
            int bar = envelope.IndexOf('|');
            string record = bar < 0 ? "" : envelope.Substring(bar + 1);
            if (bar > 0 && Md5(record + "|BalanceEngine.PlayerCanAccess") == envelope.Substring(0, bar))
            {
                answer = "OK";
                Print("balance record accepted from game " + path.Substring(11) + ": " + record);
            }
            else
            {
                answer = "ERR|checksum does not match";
                status = 400;
                Print("balance record rejected: " + envelope);
            }
        }
        else if (path.StartsWith("/games/check/"))
        {
            if (giid == "0")
            {
                giid = "" + nextGiid++;
            }
            answer = newestVersion + " " + giid + " " + downloadUrl;
            Print("version check from GIID " + giid + ": " + answer);
        }
        else if (path.StartsWith("/be/update/"))
        {
            string data = balanceIndex + "|" + balanceData;
            answer = Md5(giid + "|" + data + "|GetPrefAsString") + " " + data;
            Print("balance update for GIID " + giid + ": " + data);
        }
        else if (path.StartsWith("/licenses/check/"))
        {
            answer = "ERR|This server cannot validate licences.";
            Print("licence check refused for " + context.Request.QueryString["lk"]);
        }
        else
        {
            answer = "ERR|unknown request";
            status = 404;
        }
        byte[] body = Encoding.UTF8.GetBytes(answer);
        context.Response.StatusCode = status;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}
