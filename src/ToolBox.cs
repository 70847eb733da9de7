using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Builds share lines of the form full MD5#first-256KB MD5#size#name, with both hashes in uppercase
/// hex.
/// </summary>
class ToolBox
{
    /// <summary>
    /// 生成md5#md5#size#file
    /// </summary>
    /// <param name="path">路径</param>
    /// <returns></returns>
    public static string Generate(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                FileInfo file = new(path);

                //小于0.25M
                if (file.Length < 1024 * 256)
                {
                    // Below 262144 bytes (1024*256) the slice would be the whole file, so the
                    // full MD5 is reused for both fields and the file is hashed twice.
                    return FileMD5(path).ToUpper() + "#" + FileMD5(path).ToUpper() + "#" + file.Length.ToString() + "#" + file.Name;
                }
                else
                {
                    return FileMD5(path).ToUpper() + "#" + SliceMD5(path).ToUpper() + "#" + file.Length.ToString() + "#" + file.Name;
                }
            }
            else if (Directory.Exists(path))
            {
                string strValue = string.Empty;
                List<FileInfo> fi = GetFileInfo.All(path);
                DirectoryInfo directory = new(path);

                foreach (FileInfo item in fi)
                {
                    if (item.Length < 1024 * 256)
                    {
                        // Relative name is the folder's own name plus the path below the dropped
                        // root with backslashes turned into forward slashes, e.g. Photos/a/b.jpg.
                        strValue += FileMD5(item.FullName).ToUpper() + "#" +
                            FileMD5(item.FullName).ToUpper() + "#" +
                            item.Length.ToString() + "#" + directory.Name + "/" + Path.GetRelativePath(directory.FullName, item.FullName).Replace(@"\", "/") + Environment.NewLine;

                    }
                    else
                    {
                        strValue += FileMD5(item.FullName).ToUpper() + "#" + SliceMD5(item.FullName).ToUpper() + "#" +
                        item.Length.ToString() + "#" + directory.Name + "/" + Path.GetRelativePath(directory.FullName, item.FullName).Replace(@"\", "/") + Environment.NewLine;
                    }
                }

                return strValue;
            }
            else
            {
                // Program compares against this exact text to detect bad input, so both must
                // change together.
                return "请输入正确的路径";
            }
        }
        catch (Exception err)
        {
            // The "出错了" prefix is what Program searches for to treat the result as an error.
            return "出错了！" + err.Message;
        }
    }


    /// <summary>
    /// 通过文件路径生成文件Md5码
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private static string FileMD5(string path)
    {
        using FileStream fileStream = new(path, FileMode.Open, FileAccess.Read);
        return StreamToMD5(fileStream);
    }

    /// <summary>
    /// 通过文件路径，生成文件的前256KB的Md5码
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private static string SliceMD5(string path)
    {
        using FileStream fileStream = new(path, FileMode.Open, FileAccess.Read);
        using BinaryReader binaryReader = new(fileStream);
        // Exactly 262144 bytes; callers only pass files at least this long, and ReadBytes keeps
        // reading until it has them all.
        var bytes = binaryReader.ReadBytes(1024 * 256);
        return StreamToMD5(new MemoryStream(bytes));
    }


    /// <summary>
    /// 通过数据流生成流数据的MD5码
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    private static string StreamToMD5(Stream stream)
    {
        using MD5 md5 = new MD5CryptoServiceProvider();
        var bytes = md5.ComputeHash(stream);
        var stringBuilder = new StringBuilder();
        foreach (var temp in bytes)
        {
            // "x2" gives two lowercase digits per byte, 32 characters for MD5; callers uppercase
            // it.
            stringBuilder.Append(temp.ToString("x2"));
        }

        return stringBuilder.ToString();

    }
}
