/*
 * Path helpers shared by the content, texture and music code. CombinePath joins with '/', so the
 * same call builds a local file path or a server address.
 */
using System.IO;

public static class FileUtils
{
    public static string CombinePath(params string[] parts)
    {
        string path = parts[0];
        for (int i = 1; i < parts.Length; i++)
        {
            path = path.TrimEnd('/') + "/" + parts[i].TrimStart('/');
        }
        return path;
    }

    /// <summary>
    /// True for an address with a scheme, such as http://, https:// or file://.
    /// </summary>
    public static bool IsURL(string path)
    {
        return path.Contains("://");
    }

    /// <summary>
    /// The file's length in bytes, or 0 when there is no such file yet.
    /// </summary>
    public static long GetLocalFileSize(string path)
    {
        return File.Exists(path) ? new FileInfo(path).Length : 0;
    }

    /// <summary>
    /// Keeps a downloaded or copied file out of the device's cloud backup. Only iOS backs up the
    /// app's data folder, so elsewhere there is nothing to mark.
    /// </summary>
    public static void SetNoBackupFlag(string path)
    {
#if UNITY_IOS
        UnityEngine.iOS.Device.SetNoBackupFlag(path);
#endif
    }
}
