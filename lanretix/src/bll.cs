/*
 * Keeps number prefixes in the mobile table and reads a number's details off an outside lookup
 * page. SelectMobile reads the row of one prefix. InsertMobile and UpdateMobile write a row
 * through the shared Execute helper, which also stamps uptime. GetMobileInfo fetches the page at
 * the MobileInfoUrl setting plus the number and cuts one value per Fields name out of it. Each
 * database call opens its own connection from the ConnectionString setting and disposes of it
 * before returning.
 */
using System;
using System.Collections;
using System.Data;
using MySqlConnector;
using bravavia.Common;

namespace bravavia.Data
{
    /// <summary>
    /// 手机号段的存取，以及向外部网站查询归属地
    /// </summary>
    public class bll
    {
        /// <summary>
        /// These serve both as the Hashtable keys of GetMobileInfo and as the td ids it cuts by, in
        /// the same order as the first columns SelectMobile reads.
        /// </summary>
        private static readonly string[] Fields = { "province", "city", "cardtype", "areacode", "postcode" };

        /// <summary>
        /// 取号段记录，没有时返回空表
        /// </summary>
        /// <param name="mobile">号码前7位</param>
        /// <returns></returns>
        public DataTable SelectMobile(int mobile)
        {
            DataTable dt = new DataTable();
            // Fill opens the closed connection itself and closes it again, so this method never
            // calls Open; a prefix with no row leaves dt without rows.
            using (MySqlConnection conn = new MySqlConnection(Utils.getConnectionStrings("ConnectionString")))
            {
                MySqlCommand cmd = new MySqlCommand("SELECT province, city, cardtype, areacode, postcode, uptime FROM mobile WHERE mobile = @mobile", conn);
                cmd.Parameters.AddWithValue("@mobile", mobile);
                new MySqlDataAdapter(cmd).Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 新增号段记录
        /// </summary>
        public void InsertMobile(int mobile, string province, string city, string cardtype, string areacode, string postcode)
        {
            // Uses the same parameter names that Execute binds, @uptime included, so insert and
            // update share one helper.
            Execute("INSERT INTO mobile (mobile, province, city, cardtype, areacode, postcode, uptime) VALUES (@mobile, @province, @city, @cardtype, @areacode, @postcode, @uptime)"
                , mobile, province, city, cardtype, areacode, postcode);
        }

        /// <summary>
        /// 更新号段记录
        /// </summary>
        public void UpdateMobile(int mobile, string province, string city, string cardtype, string areacode, string postcode)
        {
            Execute("UPDATE mobile SET province = @province, city = @city, cardtype = @cardtype, areacode = @areacode, postcode = @postcode, uptime = @uptime WHERE mobile = @mobile"
                , mobile, province, city, cardtype, areacode, postcode);
        }

        private void Execute(string sql, int mobile, string province, string city, string cardtype, string areacode, string postcode)
        {
            using (MySqlConnection conn = new MySqlConnection(Utils.getConnectionStrings("ConnectionString")))
            {
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@mobile", mobile);
                cmd.Parameters.AddWithValue("@province", province);
                cmd.Parameters.AddWithValue("@city", city);
                cmd.Parameters.AddWithValue("@cardtype", cardtype);
                cmd.Parameters.AddWithValue("@areacode", areacode);
                cmd.Parameters.AddWithValue("@postcode", postcode);
                cmd.Parameters.AddWithValue("@uptime", DateTime.Now);
                // Unlike Fill in SelectMobile, ExecuteNonQuery needs the connection open first.
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 向外部网站查询号码归属地，答复中没有的项为空字符串
        /// </summary>
        /// <param name="mobile">手机号码</param>
        /// <returns></returns>
        public Hashtable GetMobileInfo(string mobile)
        {
            Collect collect = new Collect();
            // The number is appended to the setting as it stands, so MobileInfoUrl must end where
            // the number belongs, such as after ?m=.
            string html = collect.GetHttpPage(Utils.getAppSettings("MobileInfoUrl") + mobile, false);
            Hashtable ht = new Hashtable();
            foreach (string field in Fields)
                ht[field] = collect.GetBody(html, "<td id=\"" + field + "\">", "</td>", false, false);
            return ht;
        }
    }
}
