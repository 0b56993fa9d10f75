/*
 * Drives the running site over HTTP and checks its mobile table directly in the lanretix database.
 * The facts cover the input check, a first lookup that stores a row, the refresh window of a
 * stored row, and a prefix the lookup site does not know. Each fact deletes its prefix's row
 * first, so the first request always starts without a stored row. The facts share one site and one
 * database and stay apart only by using different prefixes.
 */
using System.Net;
using System.Text;
using MySqlConnector;
using Xunit;

namespace lanretix.Tests
{
    /// <summary>
    /// The site as run.sh starts it, over HTTP, with the rows it keeps in MariaDB.
    /// </summary>
    public class SiteTests
    {
        /// <summary>
        /// Decodes the response as UTF-8 so the non-ASCII text on the page compares equal to the
        /// literals.
        /// </summary>
        private static string Get(string query)
        {
            WebClient client = new WebClient();
            client.Encoding = Encoding.UTF8;
            return client.DownloadString("http://127.0.0.1:8080/Default.aspx" + query);
        }

        private static object Execute(string sql, int mobile)
        {
            using (MySqlConnection conn = new MySqlConnection("Server=127.0.0.1;Database=lanretix;User ID=lanretix;Password=lanretix"))
            {
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@mobile", mobile);
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void FormShowsAndShortOrNonNumericNumbersAreRefused()
        {
            string page = Get("");
            Assert.Contains("name=\"m\"", page);
            // With no m, the page shows only the form, with no result table and no unfilled {name}
            // template variable.
            Assert.DoesNotContain("<table", page);
            Assert.DoesNotContain("{", page);
            // A number with fewer than 7 characters and one containing letters get the same error
            // text.
            Assert.Contains("请输入的正确手机号码，至少7位数字", Get("?m=12"));
            Assert.Contains("请输入的正确手机号码，至少7位数字", Get("?m=abcdefg12"));
        }

        [Fact]
        public void LookupShowsTheLookupSiteDataAndStoresTheRow()
        {
            // Rows are keyed by the first 7 digits, so 13905710000 is stored under 1390571.
            Execute("DELETE FROM mobile WHERE mobile = @mobile", 1390571);
            string page = Get("?m=13905710000");
            Assert.Contains("<td>13905710000</td>", page);
            // Province and city share one cell, joined by a space.
            Assert.Contains("<td>浙江 杭州</td>", page);
            Assert.Contains("<td>移动全球通卡</td>", page);
            Assert.Contains("<td>0571</td>", page);
            Assert.Contains("<td>310000</td>", page);
            Assert.Equal("杭州", Execute("SELECT city FROM mobile WHERE mobile = @mobile", 1390571));
        }

        [Fact]
        public void StoredRowIsServedUntilRefreshtimeThenRefreshed()
        {
            Execute("DELETE FROM mobile WHERE mobile = @mobile", 1380013);
            Get("?m=13800138000");
            // RefreshtimebyMobile is 60 minutes in Web.config.
            Execute("UPDATE mobile SET city = 'changed', uptime = uptime - INTERVAL 59 MINUTE WHERE mobile = @mobile", 1380013);
            Assert.Contains("<td>北京 changed</td>", Get("?m=13800138000"));
            // Two more minutes make 61, past the window, so the site looks the number up again and
            // the city comes back from the lookup page.
            Execute("UPDATE mobile SET uptime = uptime - INTERVAL 2 MINUTE WHERE mobile = @mobile", 1380013);
            Assert.Contains("<td>北京 北京</td>", Get("?m=13800138000"));
        }

        [Fact]
        public void UnknownPrefixGivesEmptyFieldsAndAFailedRefreshKeepsTheRow()
        {
            Execute("DELETE FROM mobile WHERE mobile = @mobile", 1999999);
            string page = Get("?m=19999990000");
            Assert.Contains("<td>19999990000</td>", page);
            // An unknown prefix gives empty province and city, joined to a single space, and empty
            // other cells; the row is still stored, because the next UPDATE changes it.
            Assert.Contains("<td> </td>", page);
            Assert.Contains("<td></td>", page);
            Execute("UPDATE mobile SET province = 'kept', uptime = uptime - INTERVAL 61 MINUTE WHERE mobile = @mobile", 1999999);
            // After the window has passed, the lookup again returns empty fields, yet the page
            // shows the stored province, so that empty answer did not overwrite the row.
            Assert.Contains("<td>kept </td>", Get("?m=19999990000"));
        }
    }
}
