/*
 * Looks up where a mobile number is registered, using the "m" request value, and renders the
 * result through HTML templates. Page_Load requires the first seven characters to be digits and
 * passes that prefix to ChaMobile. It then fills the result template from the returned row and
 * wraps it in the index template. ChaMobile caches rows per prefix through bll: a missing row is
 * fetched with GetMobileInfo and inserted, and a row older than the configured refresh minutes is
 * fetched again and updated. In both cases the row is then read back.
 */
using System;
using System.Data; 
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions; //引用正则表达式对象
using System.Net; //HTTPweb请求基类
using System.IO; //输入输出流
using bravavia.Data;
using bravavia.Common;
using Xueit.Templates; 
//查询手机归属地查询


namespace lanretix
{
    public class _Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string strM = Utils.Request("m");

                Template tpl = new Template(Server.MapPath("Templates/lanretix/"));

                //已经知道模板中的所有文件名
                tpl.SetFile("index", "index.htm");



                // With no "m" value, only the index page is rendered and resultFile is never set.
                if (!string.IsNullOrEmpty(strM))
                {
                    //已经知道模板中的所有文件名
                    tpl.SetFile("result", "result.htm");

                    if (strM.Length >= 7)
                    {
                        // Only the prefix is checked, so "1381234abcd" passes and looks up
                        // 1381234.
                        if (Utils.IsNumeric(strM.Substring(0, 7)))
                        {
                            DataTable dt = ChaMobile(strM.Substring(0, 7));
                            // The raw input is echoed back, so it is HTML-encoded; the looked-up
                            // fields go in as stored.
                            tpl.SetVar("mobileno", HttpUtility.HtmlEncode(strM));
                            tpl.SetVar("province", Convert.ToString(dt.Rows[0]["province"]));
                            tpl.SetVar("city", Convert.ToString(dt.Rows[0]["city"]));
                            tpl.SetVar("cardtype", Convert.ToString(dt.Rows[0]["cardtype"]));
                            tpl.SetVar("areacode", Convert.ToString(dt.Rows[0]["areacode"]));
                            tpl.SetVar("postcode", Convert.ToString(dt.Rows[0]["postcode"]));
                            tpl.Parse("resultFile", "result");
                        }
                        else
                            tpl.SetVar("resultFile", "请输入的正确手机号码，至少7位数字");
                    }
                    else
                        tpl.SetVar("resultFile", "请输入的正确手机号码，至少7位数字");
                }

                // Index is parsed last so it can include resultFile, whether that holds the
                // rendered result or the error text.
                tpl.Parse("out", "index");
                tpl.Print("out");
            }
            catch (Exception ee)
            {
                // The exception message replaces the page output.
                Response.Write(ee.Message);
            }

        }

        private DataTable ChaMobile(string strM)
        {
            bll mobileBll = new bll();

            DataTable dt = mobileBll.SelectMobile(Convert.ToInt32(strM));
            if (dt.Rows.Count > 0)
            {
                // With uptime 10:00 and a setting of 60, ts is 11:00, so a request at 10:59 gets
                // the cached row.
                DateTime ts = Convert.ToDateTime(dt.Rows[0]["uptime"].ToString()).AddMinutes(Convert.ToInt32(Utils.getAppSettings("RefreshtimebyMobile")));
                DateTime now = DateTime.Now;

                // CompareTo is zero or negative until now passes ts, so a request at exactly ts
                // still counts as fresh.
                if (now.CompareTo(ts) < 1)
                {
                    return dt;
                }
                else
                {
                    //数据过期，重新更新
                    System.Collections.Hashtable ht;
                    // The provider is queried with the full request value, not the seven-digit
                    // prefix.
                    ht = mobileBll.GetMobileInfo(Utils.Request("m"));
                    // When the province comes back empty, the stale row is kept, read again and
                    // returned.
                    if (!string.IsNullOrEmpty(ht["province"].ToString()))
                        mobileBll.UpdateMobile(Convert.ToInt32(strM), Convert.ToString(ht["province"])
                        , Convert.ToString(ht["city"])
                        , Convert.ToString(ht["cardtype"])
                        , Convert.ToString(ht["areacode"])
                        , Convert.ToString(ht["postcode"]));

                    dt = mobileBll.SelectMobile(Convert.ToInt32(strM));
                    return dt;
                }
            }
            else
            {
                System.Collections.Hashtable ht;
                ht = mobileBll.GetMobileInfo(Utils.Request("m"));
                // A row is inserted whatever the provider returned.
                mobileBll.InsertMobile(Convert.ToInt32(strM)
                    , Convert.ToString(ht["province"])
                    , Convert.ToString(ht["city"])
                    , Convert.ToString(ht["cardtype"])
                    , Convert.ToString(ht["areacode"])
                    , Convert.ToString(ht["postcode"]));
                dt = mobileBll.SelectMobile(Convert.ToInt32(strM));
                return dt;
            }
        }
    }
}
