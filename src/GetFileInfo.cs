/*
 * Collects every file in a directory tree. All has SubDirAll fill one shared list with all
 * descendant directories, then gathers the root's own files and each listed directory's files.
 * SubDirAll adds a directory's direct subdirectories from SubDir before recursing into each one.
 * An access error from GetFiles or GetDirectories is not caught and reaches the caller.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// 获取目录下的所有文件，包括当前文件夹和所有子文件夹中的文件
/// </summary>
public class GetFileInfo
{
    /// <summary>
    /// 获取目录下所有文件
    /// </summary>
    public static List<FileInfo> All(string path)
    {
        //用于存放该目录下的文件（包括子文件夹中的文件）
        List<FileInfo> fis = new();
        //存放该目录下的子文件夹信息（不包括子文件夹中的子文件夹）
        List<DirectoryInfo> sub_lst = new();
        //存放该目录下的所有文件夹(包括子文件夹中的文件夹)
        List<DirectoryInfo> dis = SubDirAll(path, sub_lst);


        DirectoryInfo dir_info = new(path);
        //加载该目录下的所有文件
        fis.AddRange(dir_info.GetFiles());
        foreach (var item in dis)
        {

            //加载每个文件夹中的所有文件
            fis.AddRange(item.GetFiles());
        }
        return fis;
    }

    /// <summary>
    /// 递归调用自身函数，把子文件夹的信息存储到lst中
    /// </summary>
    /// <param name="path">当前文件夹路径，待递归访问</param>
    /// <param name="lst">用于存放该当前文件夹下的所有子文件夹的信息</param>
    /// <returns></returns>
    private static List<DirectoryInfo> SubDirAll(string path, List<DirectoryInfo> lst)
    {
        List<DirectoryInfo> sub_lst = SubDir(path);
        if (sub_lst != null)
        {
            //将当前文件夹下的子文件夹存放在List中
            lst.AddRange(sub_lst);

            //递归访问当前文件夹的子文件夹
            foreach (var item in sub_lst)
            {
                // The return value is ignored because every call appends to the same lst instance.
                SubDirAll(item.FullName, lst);
            }
        }
        // Returns the list it was given, not a new one.
        return lst;
    }

    /// <summary>
    /// 获取该目录下的子文件夹
    /// </summary>
    /// <param name="path">文件夹路径</param>
    /// <returns></returns>
    private static List<DirectoryInfo> SubDir(string path)
    {
        DirectoryInfo dir_info = new(path);
        return dir_info.GetDirectories().ToList();
    }
}
