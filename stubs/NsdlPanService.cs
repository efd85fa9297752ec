// Stand-in for NSDL's online PAN verification service, which can't be reached here: an HTTP service on
// 127.0.0.1 that answers GET /verify?pan=... with VALID or INVALID by the PAN's structure (five letters, four
// digits, one letter; the fourth letter a holder type). Usage: mono NsdlPanService.exe [port], default 8091.
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

public static class NsdlPanService
{
    private static readonly Regex PanStructure = new Regex("^[A-Z]{3}[ABCFGHLJPTE][A-Z][0-9]{4}[A-Z]$");

    public static void Main(string[] args)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8091") + "/");
        listener.Start();
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string pan = context.Request.QueryString["pan"] ?? string.Empty;
            byte[] answer = Encoding.ASCII.GetBytes(PanStructure.IsMatch(pan.ToUpperInvariant()) ? "VALID" : "INVALID");
            context.Response.ContentType = "text/plain";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
