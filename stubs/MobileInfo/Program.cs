// Stand-in for the outside mobile-number lookup site, which can't be reached here. It listens on
// the address it is given and answers ?m=NUMBER with a page that holds the province, city, card
// type, area code and postcode of the number's first 7 digits, read from the data file it is
// given (mobile.txt: one prefix a line, tab-separated); an unknown prefix gets the fields empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace MobileInfo
{
    class Program
    {
        static void Main(string[] args)
        {
            string[] names = { "province", "city", "cardtype", "areacode", "postcode" };
            Dictionary<string, string[]> data = new Dictionary<string, string[]>();
            foreach (string line in File.ReadAllLines(args[1], Encoding.UTF8))
            {
                string[] items = line.Split('\t');
                data[items[0]] = items;
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string m = context.Request.QueryString["m"] ?? "";
                string[] found;
                if (m.Length < 7 || !data.TryGetValue(m.Substring(0, 7), out found))
                    found = new string[names.Length + 1];
                StringBuilder html = new StringBuilder("<html><head><meta charset=\"utf-8\" /></head><body><table>");
                for (int i = 0; i < names.Length; i++)
                    html.Append("<tr><th>" + names[i] + "</th><td id=\"" + names[i] + "\">" + found[i + 1] + "</td></tr>");
                html.Append("</table></body></html>");
                byte[] body = Encoding.UTF8.GetBytes(html.ToString());
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
