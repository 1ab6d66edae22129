/*
 * Static helpers over System.IO. One lists only the files directly inside a folder, not in its
 * subfolders; the other two take the name or the extension from a path string.
 */
using System.IO;
using UnityEngine;

public class LocalFileManager
{
    public static FileInfo[] GetAllFilesAtPath(string dirPath)
    {
        DirectoryInfo dir = new DirectoryInfo(@dirPath);
        var files = dir.GetFiles();
        return files;
    }
    public static string GetFileNameByFilePath(string filePath)
    {
        return Path.GetFileName(filePath);//获取文件名称及扩展名
    }
    public static string GetFileSuffixByFileName(string fileName)
    {
        return Path.GetExtension(fileName);//获取扩展名（eg：.mp4)
    }

}
