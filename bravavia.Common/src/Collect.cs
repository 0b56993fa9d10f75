/*
 * Downloads web pages and pulls text and links out of their HTML with string searches and regular
 * expressions. GetHttpPage fetches the raw page, GetBody cuts out the text between two markers,
 * and GetPageTxt chains the two. GetHrefAndTitle splits a region into chunks with GetHrefArray,
 * then reads each chunk's address through GetHrefOnsingle and its link text through
 * GetHrefTitleOnsingle. It joins the results with the markers "$Array1$" and "$Array2$". The other
 * methods strip tags from HTML or put a base in front of relative addresses, and no method keeps
 * state between calls.
 */
using System;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using System.IO.Compression;

namespace bravavia.Common
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls.
    /// </summary>
    public class Collect
    {
        /// <summary>
        /// 网页地址
        /// </summary>
        public string GetHttpPage(string GHttpUrl, bool CharSet)
        {
            Encoding GEncoding = Encoding.Default;
            string GHtmlCode;
            WebClient MyWebClient;
            byte[] myDataBuffer;    
            if (!CharSet) GEncoding = Encoding.UTF8;             
            try
            {
                // DownloadData returns the body as raw bytes, and the using block disposes the
                // client even when the download throws.
                using (MyWebClient = new WebClient())
                    myDataBuffer = MyWebClient.DownloadData(GHttpUrl.Trim());
                // CharSet true decodes with the platform's default encoding and false decodes with
                // UTF-8; any charset the page itself declares is not read.
                if (CharSet)
                    GHtmlCode = Encoding.Default.GetString(myDataBuffer);
                else
                    GHtmlCode = Encoding.UTF8.GetString(myDataBuffer);                    
            }
            catch
            {
                // Any failure, such as a network error or a null address reaching Trim, yields an
                // empty string, so callers cannot tell a failure from an empty page.
                GHtmlCode = "";
            }
            return GHtmlCode;
        }

        /// <summary>
        /// 内容截取
        /// </summary>
        /// <param name="Constr">原始文本字符串</param>
        /// <param name="StartStr">开始字符</param>
        /// <param name="OverStr">结束字符</param>
        /// <param name="IncluL">是否包含开始字符</param>
        /// <param name="IncluR">是否包含结束字符</param>
        /// <returns></returns>
        public string GetBody(string Constr, string StartStr, string OverStr, bool IncluL, bool IncluR)
        {
            string back;
            // A missing StartStr leaves s at -1 and a missing OverStr leaves len at -1; either
            // makes Substring throw, which lands in the catch.
            try
            {
                back = Constr;
                //从指定字符开始截取
                int s = back.IndexOf(StartStr);
                int len;
                //是否包含开始值
                if (!IncluL && s > -1)
                    s += StartStr.Length;
                back = back.Substring(s);
                // OverStr is searched only after the cut, so a match that sits before StartStr is
                // ignored. Example: Constr "x[ab]y", StartStr "[", OverStr "]", both flags false:
                // s is 1, plus 1 gives 2, back becomes "ab]y", len is 2, and the result is "ab".
                // With both flags true the result is "[ab]".
                len = back.IndexOf(OverStr);
                if (IncluR && len > -1)
                    len += OverStr.Length;
                //截取到指定字符结束
                back = back.Substring(0, len);
            }
            catch
            {
                back = string.Empty;
            }
            return back;
        }

        /// <summary>
        /// 获取标签内容
        /// </summary>
        /// <param name="HtmlCode">原始文本字符串</param>
        /// <param name="start">开始标签</param>
        /// <param name="end">结束标签</param>
        /// <param name="AppendUrl">追加的URL地址</param>
        /// <returns></returns>
        public string GetHrefAndTitle(string HtmlCode, string start, string end, string AppendUrl)
        {
            StringBuilder abackHref = new StringBuilder();
            // GetHrefArray ends every chunk with "$Array$", so the split leaves a trailing empty
            // entry, which the IsNullOrEmpty check below skips.
            string[] HrefArray = bravavia.Common.Utils.SplitString(GetHrefArray(HtmlCode, start, end), "$Array$");
            for (int i = 0; i < HrefArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(HrefArray[i]))
                {
                    //追加链接
                    abackHref.Append(GetHrefOnsingle(HrefArray[i], AppendUrl));
                    // Each chunk adds "address$Array1$title$Array2$", so callers split first on
                    // "$Array2$" and then on "$Array1$".
                    abackHref.Append("$Array1$");
                    //追加标题
                    abackHref.Append(GetHrefTitleOnsingle(HrefArray[i]));
                    //批次标示
                    abackHref.Append("$Array2$");
                }
            }
            // Example: two matched chunks give "a1$Array1$t1$Array2$a2$Array1$t2$Array2$", and
            // input with no match gives an empty string.
            return abackHref.ToString();
        }

        /// <summary>
        /// 返回所有链接地址
        /// </summary>
        /// <param name="HtmlCode">原始文本字符串</param>
        /// <returns></returns>
        public string GetHref(string HtmlCode)
        {
            string back = "";
            // Matches "href" in any letter case, optional spaces around "=", an optional quote,
            // then a run of word characters, backslashes, slashes, dots, colons and hyphens. The
            // address stops at the first other character, so anything from a "?" or "&" on is left
            // out.
            string pattern = "(h|H)(r|R)(e|E)(f|F) *= *('|\")?((\\w|\\\\|\\/|\\.|:|-|_)+)('|\"| *|>)?";
            foreach (Match match in Regex.Matches(HtmlCode, pattern))
            {
                // "href=" is removed in any letter case, and the address keeps its case. Each entry
                // ends with "||", including the last one.
                back += Regex.Replace(match.Value, "href=", "", RegexOptions.IgnoreCase).Trim().Replace("\"", "").Replace("'", "") + "||";
            }
            return back;
        }

        /// <summary>
        /// 返回单个标签链接地址
        /// </summary>
        /// <param name="hrefVal">原始文本字符串</param>
        /// <returns></returns>
        public string GetonlyHref(string hrefVal)
        {
            int tIndex = 0;
            string abackLinkUrl = "";
            // Only these three spellings are made lower-case before the search, and GetBody's
            // search for "href=" is case-sensitive.
            hrefVal = hrefVal.Replace("HREF=", "href=").Replace("HREF =", "href=").Replace("Href =", "href=");
            //退取链接
            abackLinkUrl = GetBody(hrefVal, "href=", ">", false, false).Replace("'", "").Replace("\"", "").Replace("target=_blank", "");
            abackLinkUrl = abackLinkUrl.Replace("Title=", "title=").Replace("title =", "title=").Replace("Class=", "class=").Replace("class =", "class=");
            abackLinkUrl = abackLinkUrl.Replace("Title =", "title=").Replace("Class =", "class=");
            if (abackLinkUrl.IndexOf("title=") > -1 || abackLinkUrl.IndexOf("TITLE=") > -1)
            {
                tIndex = abackLinkUrl.IndexOf("title=");
                if (tIndex == 0 || tIndex < 0)
                {
                    tIndex = abackLinkUrl.IndexOf("TITLE=");
                }
                // Cuts just before "title=", dropping the space in front of it and everything
                // after. When "title=" is at index 0, the address is empty.
                abackLinkUrl = abackLinkUrl.Substring(0, Math.Max(tIndex - 1, 0));
            }
            if (abackLinkUrl.IndexOf("class=") > -1 || abackLinkUrl.IndexOf("CLASS=") > -1)
            {
                tIndex = abackLinkUrl.IndexOf("class=");
                if (tIndex == 0 || tIndex < 0)
                {
                    tIndex = abackLinkUrl.IndexOf("CLASS=");
                }
                abackLinkUrl = abackLinkUrl.Substring(0, Math.Max(tIndex - 1, 0));
            }
            // Spaces are removed last, so any spaces left in the address are squeezed out.
            abackLinkUrl = abackLinkUrl.Replace(" ", "");
            return abackLinkUrl;
        }

        /// <summary>
        /// 获取单个链接内容
        /// </summary>
        /// <param name="hrefVal">原始文本字符串</param>
        /// <returns></returns>
        private string GetHrefOnsingle(string hrefVal, string AppendUrl)
        {
            int tIndex = 0;
            string abackLinkUrl = "";
            // Does the same address extraction as GetonlyHref, and also drops "target=_self" and
            // "rel=bookmark" and turns "&amp;" into "&".
            hrefVal = hrefVal.Replace("HREF=", "href=").Replace("HREF =", "href=").Replace("Href =", "href=");
            //退取链接            
            abackLinkUrl = GetBody(hrefVal, "href=", ">", false, false).Replace("'", "").Replace("\"", "").Replace("target=_blank", "").Replace("target=_self", "").Replace("rel=bookmark", "").Replace("&amp;", "&");
            abackLinkUrl = abackLinkUrl.Replace("Title=", "title=").Replace("title =", "title=").Replace("Class=", "class=").Replace("class =", "class=");
            abackLinkUrl = abackLinkUrl.Replace("Title =", "title=").Replace("Class =", "class=");
            if (abackLinkUrl.IndexOf("title=") > -1 || abackLinkUrl.IndexOf("TITLE=") > -1)
            {
                tIndex = abackLinkUrl.IndexOf("title=");
                if (tIndex == 0 || tIndex < 0)
                {
                    tIndex = abackLinkUrl.IndexOf("TITLE=");
                }
                abackLinkUrl = abackLinkUrl.Substring(0, Math.Max(tIndex - 1, 0));
            }
            if (abackLinkUrl.IndexOf("class=") > -1 || abackLinkUrl.IndexOf("CLASS=") > -1)
            {
                tIndex = abackLinkUrl.IndexOf("class=");
                if (tIndex == 0 || tIndex < 0)
                {
                    tIndex = abackLinkUrl.IndexOf("CLASS=");
                }
                abackLinkUrl = abackLinkUrl.Substring(0, Math.Max(tIndex - 1, 0));
            }
            abackLinkUrl = abackLinkUrl.Replace(" ", "");
            // Addresses of four characters or fewer come back without the prefix, and the length
            // check keeps the Substring calls below within range.
            if (!string.IsNullOrEmpty(abackLinkUrl) && abackLinkUrl.Length > 4)
            {
                // The checks run in this order, so a leading "/" wins over the others. Example:
                // with AppendUrl "base/", "/news/1.htm" and "./news/1.htm" both become
                // "base/news/1.htm", while "../x.htm" becomes "base/x.htm" with no parent step
                // applied.
                if (abackLinkUrl.Substring(0, 1) == "/")
                    abackLinkUrl = AppendUrl + abackLinkUrl.Substring(1, abackLinkUrl.Length - 1);
                else if (abackLinkUrl.Substring(0, 2) == "./")
                    abackLinkUrl = AppendUrl + abackLinkUrl.Substring(2, abackLinkUrl.Length - 2);
                else if (abackLinkUrl.Substring(0, 3) == "../")
                    abackLinkUrl = AppendUrl + abackLinkUrl.Substring(3, abackLinkUrl.Length - 3);
                else if (abackLinkUrl.Substring(0, 4) != "http")
                    abackLinkUrl = AppendUrl + abackLinkUrl;
            }
            return abackLinkUrl;
        }
        
        /// <summary>
        /// 获取当个链接标题
        /// </summary>
        /// <param name="hrefVal">原始文本字符串</param>
        /// <returns></returns>
        private string GetHrefTitleOnsingle(string hrefVal)
        {
            string back = "";
            // Lazy match from the first ">" to "</a>" in any letter case; the title keeps its case.
            string pattern = "(>).+?(</a>)";
            foreach (Match match in Regex.Matches(hrefVal, pattern, RegexOptions.IgnoreCase))
            {
                // Every ">" in the match is removed, and then "</a" in any case. Example:
                // ">News</a>" becomes "News</a" and then "News". Several matches are joined with
                // nothing between them.
                back += Regex.Replace(match.Value.Replace(">", ""), "</a", "", RegexOptions.IgnoreCase);
            }
            return back;
        }

        /// <summary>
        /// 按批次分次标签链接地址
        /// </summary>
        /// <param name="HtmlCode">原始文本字符串</param>
        /// <param name="start">htmlCode开始分批标记</param>
        /// <param name="end">htmlCode结束分批标记</param>
        /// <returns></returns>
        private string GetHrefArray(string HtmlCode, string start, string end)
        {
            string back = "";
            // start and end are placed into the pattern as regular expression text without
            // escaping. The lazy ".+?" ends each chunk at the first following end, and without
            // Singleline a chunk cannot cross a line break.
            string pattern = "(" + start + ").+?(" + end + ")";
            foreach (Match match in Regex.Matches(HtmlCode, pattern))
            {
                back += match.Value + "$Array$";
            }
            return back;
        }

        /// <summary>
        /// 清除指定标签
        /// </summary>
        /// <param name="htmlCode"></param>
        /// <param name="TagName"></param>
        /// <returns></returns>
        public string ScriptHtml(string htmlCode, string TagName)
        {
            string strOutput = "";
            // TagName goes into the pattern unescaped and the match is case-sensitive. The element
            // body may not hold any ">", so only elements with plain text inside and no nested
            // tags are removed.
            string regEx = "<" + TagName + "([^>])*>([^>])*</" + TagName + "([^>])*>";
            strOutput = Regex.Replace(htmlCode, regEx, "");
            return strOutput;
        }

        /// <summary>
        /// 清除HTML中的超链接
        /// </summary>
        /// <param name="HtmlCode">原始文本字符串</param>
        /// <returns></returns>
        public string RemoveHref(string HtmlCode)
        {
            string strOutput = "";
            // $1 keeps the link text and drops the tags. A link whose text spans a line break is
            // left alone, because "." does not match a newline here.
            string regEx = "<a[^>]+>(.+?)</a>";
            strOutput = Regex.Replace(HtmlCode, regEx, "$1");
            return strOutput;
        }

        /// <summary>
        /// 清除HTML中的图片
        /// </summary>
        /// <param name="HtmlCode">原始文本字符串</param>
        /// <returns></returns>
        public string RemoveImg(string HtmlCode)
        {
            string strOutput = "";
            // Only self-closing tags that end in "/>" are removed; a plain "<img ...>" stays.
            string regEx = "<img[^>]+/>";
            strOutput = Regex.Replace(HtmlCode, regEx, "");
            return strOutput;
        }

        /// <summary>
        /// 超链接添加域名
        /// </summary>
        /// <param name="val">原始文本字符串</param>
        /// <param name="url">域名~</param>
        /// <returns></returns>
        public string HrefAddUrl(string val, string url)
        {
            string back = string.Empty;
            // Reads the "||"-joined list that GetHref produces; entries of seven characters or
            // fewer are dropped from the result.
            string[] items = bravavia.Common.Utils.SplitString(val, "||");
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].Length > 7)
                {
                    if (items[i].ToLower().Substring(0, 7) != "http://" && items[i].ToLower().Substring(0, 8) != "https://") back += url + items[i] + "||";
                    else back += items[i] + "||";
                }
            }
            // Removes the final "||" that the loop left, so the result joins entries with "||" and
            // has no trailing separator.
            if (back.LastIndexOf("||") > -2 && back.Length >= 2)
                back = back.Substring(0, back.Length - 2);
            return back;
        }

        /// <summary>
        /// 图片添加域名
        /// </summary>
        /// <param name="img">数组图片</param>
        /// <param name="url">域名</param>
        /// <returns></returns>
        public string[] ImgAddUrl(string[] img, string url)
        {
            // The result has the same length as img, and entries of seven characters or fewer stay
            // null in it.
            string[] back = new string[img.Length];
            for (int i = 0; i < img.Length; i++)
            {
                if (img[i].Length > 7)
                {
                    if (img[i].ToLower().Substring(0, 7) != "http://" && img[i].ToLower().Substring(0, 8) != "https://")
                        back[i] = url + img[i];
                    else
                        back[i] = img[i];
                }
            }
            return back;
        }

        /// <summary>
        /// 获取页面中有用的内容
        /// </summary>
        /// <param name="mainurl">主连接地址</param>
        /// <param name="url">抓取连接</param>
        /// <param name="start_key">开始字符</param>
        /// <param name="end_key">结束字符</param>
        /// <param name="encode">是否用默认编码（否则用UTF8）</param>
        /// <returns></returns>
        public string GetPageTxt(string mainurl, string url, string start_key, string end_key, bool encode)
        {
            StringBuilder sbHtml = new StringBuilder();
            StringBuilder sbRet = new StringBuilder();
            // Equal addresses return an empty string without any download. A failed download gives
            // empty text, which GetBody also turns into an empty string.
            if (mainurl != url)
            {
                sbHtml.Append(GetHttpPage(url, encode));
                sbRet.Append(GetBody(sbHtml.ToString(), start_key, end_key, false, false));
            }
            return sbRet.ToString();
        }
    }
}
