/*
 * Static helpers for the current ASP.NET request, for splitting and trimming strings, for reading
 * configuration and for checking numbers. The request helpers all go through HttpContext.Current,
 * so they work only while a request is being handled. Collect uses SplitString to break its
 * "$Array$" and "||"-joined strings into parts.
 */
using System;
using System.Web;

namespace bravavia.Common
{
    public class Utils
    {

        #region HTTP处理函数
        /// <summary>
        /// 接受字符串
        /// </summary>
        /// <param name="_val"></param>
        /// <returns></returns>
        public static string Request(string _val)
        {
            string backtxt = "";
            // The indexer searches the query string, form, cookies and server variables in turn; a
            // missing key gives null, which becomes an empty string.
            backtxt = HttpContext.Current.Request[_val];
            if (backtxt == null) backtxt = "";
            return backtxt;
        }
        /// <summary>
        /// 接受INT
        /// </summary>
        /// <param name="_val"></param>
        /// <returns></returns>
        public static int RequestInt(string _val)
        {
            string intVal = "";
            int back = 0;
            intVal = HttpContext.Current.Request[_val];
            try
            {
                // A missing key, text that is not an integer, or a value outside the int range
                // makes Parse throw, and the result is 0.
                back = int.Parse(intVal);
            }
            catch
            {
                back = 0;
            }
            return back;
        }

        /// <summary>
        /// HTTP输出
        /// </summary>
        /// <param name="_templateTxt"></param>
        public static void Response(string _templateTxt)
        {
            HttpContext.Current.Response.Write(_templateTxt);
        }

        /// <summary>
        /// 结束HTTP请求
        /// </summary>
        public static void End()
        {
            // In ASP.NET, Response.End stops the page by raising ThreadAbortException, so code
            // after the call does not run.
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// 重写向地址
        /// </summary>
        /// <param name="_url"></param>
        public static void Redirect(string _url)
        {
            // This overload ends the response after the redirect, in the same way as End.
            HttpContext.Current.Response.Redirect(_url);
        }

        /// <summary>
        /// 取路径磁盘目录
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string MapPath(string val)
        {
            return HttpContext.Current.Server.MapPath(val);
        }

        #endregion

        #region 字符串操作
        /// <summary>
        /// 验证字符串是否为空
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool StrIsNullOrEmpty(string str)
        {
            // A string of only whitespace also counts as empty.
            if (str == null || str.Trim() == "")
            {
                return true;
            }
            return false;
        }//方法 StrIsNullOrEmpty END

        /// <summary>
        /// 字符串分类
        /// </summary>
        /// <param name="strContent"></param>
        /// <param name="strSplit"></param>
        /// <returns></returns>
        public static string[] SplitString(string strContent, string strSplit)
        {
            // Empty or whitespace input gives an empty array, and input without the separator
            // gives a one-element array.
            if (!StrIsNullOrEmpty(strContent))
            {
                if (strContent.IndexOf(strSplit) < 0)
                {
                    return new string[] { strContent };
                }
                else
                {
                    // The separator is escaped, so "$Array$" and "||" are matched literally, and
                    // letter case is ignored. A trailing separator leaves a trailing empty entry:
                    // "a||b||" gives "a", "b" and "".
                    return System.Text.RegularExpressions.Regex.Split(strContent, System.Text.RegularExpressions.Regex.Escape(strSplit), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
            }
            else
            {
                return new string[0];
            }
        }

        /// <summary>
        /// 字符串分类
        /// </summary>
        /// <param name="strContent"></param>
        /// <param name="strSplit"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string[] SplitString(string strContent, string strSplit, int count)
        {
            string[] result = new string[count];

            // Pads with empty strings or cuts to exactly count entries. Example: "a||b" with "||"
            // and count 3 gives "a", "b" and "".
            string[] splited = SplitString(strContent, strSplit);

            for (int i = 0; i < count; i++)
            {
                if (i < splited.Length)
                    result[i] = splited[i];
                else
                    result[i] = string.Empty;
            }

            return result;
        }//方法 SplitString END

        /// <summary>
        /// 字符顺序倒序
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string RevString(string val)
        {
            string backVal = string.Empty;
            // Reverses comma-separated items: "a,b,c" becomes "c,b,a", and a string without commas
            // comes back unchanged.
            string[] items = val.Split(',');
            for (int i = items.Length - 1; i >= 0; i--)
            {
                if (i == items.Length - 1)
                    backVal = items[i];
                else
                    backVal += "," + items[i];
            }
            return backVal;
        }

        /// <summary>
        /// 过滤最后符串
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string RemoveStringLastStr(string val)
        {
            string backVal = string.Empty;
            string[] items = val.Split(',');
            // Empty items are skipped, so leading, trailing and doubled commas vanish: ",a,,b,"
            // becomes "a,b".
            for (int i = 0; i < items.Length; i++)
            {
                if (!string.IsNullOrEmpty(items[i]))
                    backVal += "," + items[i];
            }
            if (backVal.LastIndexOf(",") > -1)
                backVal = backVal.Substring(1);
            return backVal;
        }

        /// <summary>
        /// 过滤最后符串
        /// </summary>
        /// <param name="val"></param>
        /// <param name="fstr"></param>
        /// <returns></returns>
        public static string FilterLastStr(string val, string fstr)
        {
            string backVal = string.Empty;
            try
            {
                // Only one trailing character is compared, so an fstr longer than one character
                // never matches. An empty val makes Substring throw and a null val throws on
                // Length; both land in the catch, which returns val.
                if (val.Substring((val.Length - 1), 1) == fstr)
                    backVal = val.Substring(0, val.Length - 1);
                else
                    backVal = val;
            }
            catch
            {
                backVal = val;
            }
            return backVal;
        }
        #endregion

        #region 配置文件处理函数
        /// <summary>
        /// 读配置文件
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string getConnectionStrings(string name)
        {
            // A name that is not configured gives a null entry, so reading ConnectionString
            // throws.
            return System.Configuration.ConfigurationManager.ConnectionStrings[name].ConnectionString;
        }

        /// <summary>
        /// 读配置文件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string getAppSettings(string key)
        {
            // A key that is not configured gives null, and ToString then throws.
            return System.Configuration.ConfigurationManager.AppSettings[key].ToString();
        }
        #endregion

        #region 自定义函数
        /// <summary>
        /// 是否为数字
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static bool IsNumeric(object expression)
        {
            if (expression != null)
            {
                // Boxed values are checked through their string form, so an int 42 is tested as
                // "42".
                return IsNumeric(expression.ToString());
            }
            return false;
        }

        /// <summary>
        /// 是否为数字
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static bool IsNumeric(string expression)
        {
            if (expression == null)
                return false;
            string str = expression;
            // Accepts one to eleven characters: an optional leading "-", digits, and at most one
            // ".".
            if (str.Length > 0 && str.Length <= 11 && System.Text.RegularExpressions.Regex.IsMatch(str, @"^[-]?[0-9]*[.]?[0-9]*$"))
            {
                // Strings under ten characters pass. At ten characters only those starting with
                // "1" pass, and at eleven only those starting with "-1". Example: "1999999999"
                // passes, "2000000000" fails, and "-1234567890" passes.
                if ((str.Length < 10) || (str.Length == 10 && str[0] == '1') || ((str.Length == 11 && str[0] == '-') && str[1] == '1'))
                    return true;
            }
            return false;
        }
        #endregion
    }
}
