/*
 * Checks Collect's cutting and link helpers against small literal inputs, grouped into one fact
 * per family of helpers.
 */
using bravavia.Common;
using Xunit;

namespace lanretix.Tests
{
    /// <summary>
    /// The cutting and link rules of bravavia.Common.Collect.
    /// </summary>
    public class CollectTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every fact, so each test gets a fresh Collect.
        /// </summary>
        private readonly Collect collect = new Collect();

        [Fact]
        public void GetBodyCutsBetweenMarkersWithOrWithoutThem()
        {
            Assert.Equal("b", collect.GetBody("a[b]c", "[", "]", false, false));
            Assert.Equal("[b]", collect.GetBody("a[b]c", "[", "]", true, true));
            // A missing end marker, or a missing start marker on the next line, gives an empty
            // string rather than the rest of the text.
            Assert.Equal("", collect.GetBody("a[b c", "[", "]", false, false));
            Assert.Equal("", collect.GetBody("ab]c", "[", "]", false, false));
        }

        [Fact]
        public void GetHrefAndTitleGivesAbsoluteLinksAndTitles()
        {
            string html = "<li><a href=\"news/1.htm\">Hello</a></li><li><a href='http://x.com/2.htm' title='t'>World</a></li>";
            Assert.Equal("http://site/news/1.htm$Array1$Hello$Array2$http://x.com/2.htm$Array1$World$Array2$",
                collect.GetHrefAndTitle(html, "<a ", "</a>", "http://site/"));
        }

        [Fact]
        public void GetHrefAndGetonlyHrefGiveTheAddress()
        {
            // HREF matches in any case, and every address is followed by ||, including the last
            // one.
            Assert.Equal("/News/A.htm||", collect.GetHref("<a HREF=\"/News/A.htm\">t</a>"));
            Assert.Equal("/x/y.htm", collect.GetonlyHref("<a href=\"/x/y.htm\" class=\"c\">t</a>"));
        }

        [Fact]
        public void HrefAddUrlAndImgAddUrlPrefixRelativeAddresses()
        {
            Assert.Equal("http://site/a/b.htm||http://x.com/e.htm||http://site/c/d.htm", collect.HrefAddUrl("/a/b.htm||http://x.com/e.htm||/c/d.htm||", "http://site"));
            // c.jpg has neither a leading slash nor a scheme and comes back null, while http and
            // https addresses are kept.
            Assert.Equal(new[] { "http://site/i/a.jpg", "http://x.com/b.jpg", "https://x.com/s.jpg", null },
                collect.ImgAddUrl(new[] { "/i/a.jpg", "http://x.com/b.jpg", "https://x.com/s.jpg", "c.jpg" }, "http://site"));
        }

        [Fact]
        public void ScriptHtmlRemoveHrefAndRemoveImgCleanHtml()
        {
            // The whole script element, content included, is removed; RemoveHref keeps the link
            // text, and RemoveImg drops the img tag entirely.
            Assert.Equal("ab", collect.ScriptHtml("a<script type=\"t\">x()</script>b", "script"));
            Assert.Equal("see link.", collect.RemoveHref("see <a href=\"/x\">link</a>."));
            Assert.Equal("ab", collect.RemoveImg("a<img src=\"x.jpg\" />b"));
        }
    }
}
