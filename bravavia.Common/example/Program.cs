// Prints the links of a page: each link and title that Collect finds between a start and an end
// pattern, then every href on the page, relative ones given the page's address.
// Usage: mono example.exe URL START END
using System;

namespace bravavia.Common.Example
{
    class Program
    {
        static void Main(string[] args)
        {
            Collect collect = new Collect();
            string html = collect.GetHttpPage(args[0], false);
            foreach (string item in Utils.SplitString(collect.GetHrefAndTitle(html, args[1], args[2], args[0]), "$Array2$"))
            {
                string[] link = Utils.SplitString(item, "$Array1$", 2);
                if (item != "")
                    Console.WriteLine(link[1] + "\t" + link[0]);
            }
            foreach (string href in Utils.SplitString(collect.HrefAddUrl(collect.GetHref(html), args[0]), "||"))
                Console.WriteLine(href);
        }
    }
}
