// Stand-in for the Xueit.Templates template engine, which no package serves: only the members
// that lanretix._Default calls. It reads template files from one folder, fills their {name}
// variables and writes the result to the current HTTP response.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Xueit.Templates
{
    /// <summary>
    /// 模板
    /// </summary>
    public class Template
    {
        private string dir;
        private Hashtable files = new Hashtable();
        private Hashtable vars = new Hashtable();

        /// <summary>
        /// 模板文件所在目录
        /// </summary>
        /// <param name="dir"></param>
        public Template(string dir)
        {
            this.dir = dir;
        }

        /// <summary>
        /// 设置模板文件
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="fileName"></param>
        public void SetFile(string handle, string fileName)
        {
            files[handle] = fileName;
        }

        /// <summary>
        /// 设置变量
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void SetVar(string name, string value)
        {
            vars[name] = value;
        }

        /// <summary>
        /// 解析模板，结果存为变量 target；未设置的变量替换为空
        /// </summary>
        /// <param name="target"></param>
        /// <param name="handle"></param>
        public void Parse(string target, string handle)
        {
            string text = File.ReadAllText(Path.Combine(dir, (string)files[handle]), Encoding.UTF8);
            vars[target] = Regex.Replace(text, @"\{(\w+)\}", m => Convert.ToString(vars[m.Groups[1].Value]));
        }

        /// <summary>
        /// 输出变量
        /// </summary>
        /// <param name="name"></param>
        public void Print(string name)
        {
            HttpContext.Current.Response.Write(vars[name]);
        }
    }
}
