/*
 * Holds string key-value settings and converts them to and from newline-separated Key=Value text,
 * so ToString output can be read back by FromString.
 */
using System.Collections.Generic;
using System.Text;

namespace MELVILIA.Config
{
    /// <summary>
    /// 基本配置信息
    /// </summary>
    public class ApplicationInfo : Dictionary<string, string>
    {
        /// <summary>
        /// 重写基类的ToString()方法，将关键-值数据转换为按行分隔的串“Key=Value\nKey1=Value1\nKey2=Value2\n"
        /// </summary>
        /// <returns>返回转换后的串</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var key in this.Keys)
            {
                sb.AppendFormat("{0}={1}\n", key, this[key]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 根据传入参数转换为配置对象
        /// </summary>
        /// <param name="data">参数以换行符分隔</param>
        /// <returns></returns>
        public static ApplicationInfo FromString(string data)
        {
            var dic = new ApplicationInfo();
            var lines = data.Split('\n');
            foreach (var item in lines)
            {
                // Blank lines are skipped, as are lines with no '=' or with '=' first, which would
                // give an empty key.
                if (item.Trim() == "" || item.IndexOf('=') <= 0) continue;
                var key = item.Substring(0, item.IndexOf('='));
                // Only the first '=' splits the line, so "a=b=c" gives key "a" and value "b=c"; a
                // repeated key keeps its last value.
                string val = item.Remove(0, item.IndexOf('=') + 1);
                dic[key] = val;
            }
            return dic;
        }
    }
}
