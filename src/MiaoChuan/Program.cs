/*
 * Runs an endless console loop that reads a path, strips double quotes, and passes it to
 * ToolBox.Generate. It prints either the error text or the share text, followed by a link whose
 * fragment is that text as UTF-8 Base64.
 */
using System;
using System.Text;

namespace MiaoChuan
{
    static class Program
    {
        static void Main()
        {
            while (true)
            {
                Console.Title = "度盘秒传";
                Console.WriteLine("直接把要秒传的文件或文件夹拖进来，按回车");
                Console.Write(Environment.NewLine);
                Console.Write("");

                string path = Console.ReadLine();
                // ReadLine returns null at end of input, which is the only way out of the loop.
                if (path == null) return;
                Console.Write(Environment.NewLine);

                // Removing quotes lets a quoted path, such as one containing spaces, still match
                // File.Exists or Directory.Exists.
                string shareText = ToolBox.Generate(path.Replace("\"", ""));
                // Error results are recognised by their leading text; share lines start with a hash.
                if (shareText == "请输入正确的路径" || shareText.StartsWith("出错了"))
                {
                    Console.WriteLine(shareText);
                    Console.Write(Environment.NewLine);

                    continue;
                }

                Console.WriteLine("梦姬标准链接：");
                Console.Write(Environment.NewLine);

                Console.WriteLine(shareText);
                Console.Write(Environment.NewLine);

                Console.WriteLine("一键转存链接：");
                Console.Write(Environment.NewLine);

                // Base64Encode is the extension method below; the whole multi-line text for a
                // folder is encoded as one value.
                Console.WriteLine("https://pan.baidu.com/#bdlink=" + shareText.Base64Encode());
                Console.Write(Environment.NewLine);
            }
        }


        /// <summary>   
        /// base64编码的扩展方法   
        /// </summary>   
        /// <param name="str"></param>   
        /// <returns></returns>   
        public static string Base64Encode(this string str)
        {
            //将字符串数据编码（指定编码方式）转换成byte[]数组  
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }
    }
}
