using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xunit;

public class MiaoChuanTests : IDisposable
{
    /// <summary>
    /// Each test gets its own new temporary folder, because xUnit builds a new class instance per
    /// test, and Dispose deletes it recursively.
    /// </summary>
    private readonly DirectoryInfo temp = Directory.CreateTempSubdirectory("miaochuan-");

    public void Dispose() => temp.Delete(true);

    /// <summary>
    /// Parent folders are created first so that nested relative paths such as "Photos/a b/c/d.txt"
    /// can be written; the full path is returned.
    /// </summary>
    private string Write(string relative, byte[] data)
    {
        string path = Path.Combine(temp.FullName, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
        return path;
    }

    /// <summary>
    /// Uppercase hex MD5, the same hash format the expected share lines use.
    /// </summary>
    private static string Md5(byte[] data) => Convert.ToHexString(MD5.HashData(data));

    [Fact]
    public void ProgramPrintsShareLineAndLinkThenAsksAgain()
    {
        string path = Write("a b.txt", Encoding.UTF8.GetBytes("hello"));
        // Runs the built program as a child process so that its console loop can be driven through
        // stdin.
        ProcessStartInfo start = new("dotnet", Path.Combine(AppContext.BaseDirectory, "MiaoChuan.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8,
        };
        using Process process = Process.Start(start);
        // The path is wrapped in quotes and contains a space, yet the expected line names the file
        // plainly as "a b.txt", so the quotes must be stripped.
        process.StandardInput.WriteLine("\"" + path + "\"");
        process.StandardInput.WriteLine(Path.Combine(temp.FullName, "missing"));
        // Closing stdin ends the input after the second, nonexistent path, so the program can
        // finish.
        process.StandardInput.Close();
        // Stderr is drained in the background so that a full error pipe cannot stall the child
        // while stdout is read to the end.
        process.StandardError.ReadToEndAsync();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();

        // The fields are the full MD5, the MD5 of the first 256 KB (here the whole 5-byte file),
        // the byte size and the name.
        string line = "5D41402ABC4B2A76B9719D911017C592#5D41402ABC4B2A76B9719D911017C592#5#a b.txt";
        Assert.StartsWith("直接把要秒传的文件或文件夹拖进来，按回车", output);
        Assert.Contains("梦姬标准链接：" + Environment.NewLine + Environment.NewLine + line + Environment.NewLine, output);
        // The link is the share line, UTF-8 encoded and Base64'd, after "#bdlink=".
        Assert.Contains("一键转存链接：" + Environment.NewLine + Environment.NewLine +
            "https://pan.baidu.com/#bdlink=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(line)) + Environment.NewLine, output);
        // The refusal must come after the first link, and the prompt must appear again after it,
        // so the program loops.
        int wrong = output.IndexOf("请输入正确的路径");
        Assert.True(wrong > output.IndexOf("bdlink="));
        Assert.Contains("直接把要秒传的文件或文件夹拖进来，按回车", output.Substring(wrong));
    }

    [Fact]
    public void SmallFileUsesWholeFileHashTwiceAndWrongPathIsRefused()
    {
        string path = Write("hello.txt", Encoding.UTF8.GetBytes("hello"));

        Assert.Equal("5D41402ABC4B2A76B9719D911017C592#5D41402ABC4B2A76B9719D911017C592#5#hello.txt", ToolBox.Generate(path));
        Assert.Equal("请输入正确的路径", ToolBox.Generate(path + ".missing"));
    }

    [Fact]
    public void LargeFileHashesOnlyTheFirst256KBInTheSecondField()
    {
        // 262144 bytes is 256 KB; ten extra bytes make the two hashes differ, and the fixed seed
        // keeps the data repeatable.
        byte[] data = new byte[262144 + 10];
        new Random(1).NextBytes(data);
        string path = Write("big.bin", data);

        Assert.Equal(Md5(data) + "#" + Md5(data[..262144]) + "#262154#big.bin", ToolBox.Generate(path));
    }

    [Fact]
    public void FolderGivesOneLinePerFileRootFilesFirstWithForwardSlashes()
    {
        Write("Photos/a b/c/d.txt", Encoding.UTF8.GetBytes("world"));
        Write("Photos/top.txt", Encoding.UTF8.GetBytes("hello"));

        // The root-level file comes before the nested one, and paths keep the folder name and use
        // '/'.
        Assert.Equal(
            "5D41402ABC4B2A76B9719D911017C592#5D41402ABC4B2A76B9719D911017C592#5#Photos/top.txt" + Environment.NewLine +
            "7D793037A0760186574B0282F2F435E7#7D793037A0760186574B0282F2F435E7#5#Photos/a b/c/d.txt" + Environment.NewLine,
            ToolBox.Generate(Path.Combine(temp.FullName, "Photos")));
    }

    [Fact]
    public void ReadErrorIsReportedWithItsMessage()
    {
        string folder = Directory.CreateDirectory(Path.Combine(temp.FullName, "Broken")).FullName;
        string link = Path.Combine(folder, "link.txt");
        // A symbolic link to a missing target makes the read fail, and Generate returns a prefix
        // plus the exception message naming the link.
        File.CreateSymbolicLink(link, Path.Combine(temp.FullName, "gone.txt"));

        Assert.Equal("出错了！Could not find file '" + link + "'.", ToolBox.Generate(folder));
    }
}
