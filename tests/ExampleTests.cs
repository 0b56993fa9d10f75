/*
 * Runs the example assembly's entry point in-process against a local HTTP listener that answers
 * one request. It captures what the example prints and compares it line by line. The arguments are
 * the page address and the "<a " and "</a>" cut markers.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

namespace lanretix.Tests
{
    /// <summary>
    /// The library's example, run against a page served here.
    /// </summary>
    public class ExampleTests
    {
        [Fact]
        public void ExamplePrintsThePageLinks()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8082/");
            listener.Start();
            // The pooled worker serves exactly one request, so the example must fetch the page
            // only once.
            ThreadPool.QueueUserWorkItem(state =>
            {
                HttpListenerContext context = listener.GetContext();
                byte[] body = Encoding.UTF8.GetBytes("<ul><li><a href=\"news/1.htm\">Hello</a></li><li><a href='http://x.com/2.htm'>World</a></li></ul>");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Redirects console output into output; the finally block restores it and stops the
            // listener even if Main throws.
            Console.SetOut(output);
            try
            {
                Assembly.Load("example").EntryPoint.Invoke(null, new object[] { new[] { "http://127.0.0.1:8082/", "<a ", "</a>" } });
            }
            finally
            {
                Console.SetOut(console);
                listener.Stop();
            }
            // The first two lines are title, tab, link from the first loop, and the next two are
            // the hrefs made absolute; splitting on \n leaves a trailing empty string and assumes
            // the newline is \n.
            Assert.Equal(new[] { "Hello\thttp://127.0.0.1:8082/news/1.htm", "World\thttp://x.com/2.htm", "http://127.0.0.1:8082/news/1.htm", "http://x.com/2.htm", "" },
                output.ToString().Split('\n'));
        }
    }
}
