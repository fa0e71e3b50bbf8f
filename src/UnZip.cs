/*
 * Extracts a zip archive on a background thread and reports success, together with the caller's
 * alias, through UnityThreadHelper.Dispatcher. unZipFile builds an instance and starts the thread.
 * UnZipFile skips entries whose resolved path falls outside the export folder and overwrites files
 * that already exist. Any exception marks the run as failed, and the completion event is raised in
 * either case.
 */
using Ionic.Zip;
using UnityThreading;
using UnityEngine;
using System;
using System.IO;

public class UnZip
{
	string exportLocation = string.Empty;
	string zipFilePath = string.Empty;
	string alias = string.Empty;

    private bool isCompleted;
    private UnityThreading.ActionThread thread;

    public UnZip(string zipFilePath, string exportLocation, string alias,CallbackUnpackCompleted callbackUnpackCompleted)
	{
        this.exportLocation = exportLocation;
        this.zipFilePath = zipFilePath;
        this.alias = alias;
        this.callbackUnpackCompleted += callbackUnpackCompleted;
    }
    public delegate void CallbackUnpackCompleted(bool isCompleted, string alias);
    public event CallbackUnpackCompleted callbackUnpackCompleted;

    public static void unZipFile(string zipFilePath, string exportLocation, string alias, CallbackUnpackCompleted callbackUnpackCompleted)
    {
        UnZip unzipper = new UnZip(zipFilePath, exportLocation, alias,callbackUnpackCompleted);
        unzipper.RunUnzipInBackground();
    }

    void RunUnzipInBackground()
    {
       thread = UnityThreadHelper.CreateThread(UnZipFile);
    }

    void UnZipFile(ActionThread thread)
    {
        try
        {
            using (ZipFile zip = ZipFile.Read(zipFilePath))
            {
				// An empty export location means the current directory. It is resolved to a full
				// path once so every entry can be compared against it.
				string baseDir = Path.GetFullPath(string.IsNullOrEmpty(exportLocation) ? "." : exportLocation);
				foreach (ZipEntry entry in zip)
				{
					if (!IsInsideFolder(baseDir, entry.FileName))
						continue;
					entry.Extract(exportLocation, ExtractExistingFileAction.OverwriteSilently);
				}
            }

            // Reached only if reading and every extraction finished without an exception.
            this.isCompleted = true;     
        }
        catch
        {   
            this.isCompleted = false;    
        }
        unpackCompleted();
    }

    private static bool IsInsideFolder(string baseDir, string entryName)
    {
        // The added separator stops a sibling such as /data/out2 from passing as inside /data/out.
        // An entry named ../x.txt resolves above the base and is skipped.
        string basePrefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
        string target = Path.GetFullPath(Path.Combine(baseDir, entryName));
        return target == baseDir || target.StartsWith(basePrefix, StringComparison.Ordinal);
    }

    void unpackCompleted()
    {
        if (callbackUnpackCompleted != null)
        {
            // The callback is queued on the dispatcher, not called on the worker thread, and
            // receives the result and the alias given at construction.
            UnityThreadHelper.Dispatcher.Dispatch(() => { callbackUnpackCompleted(this.isCompleted,this.alias); });
        }
    }

    void ResetcallbackUnpackCompleted()
    {
        callbackUnpackCompleted = null;
    }
}
