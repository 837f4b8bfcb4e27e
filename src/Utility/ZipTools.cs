/*
 * Extracts a zip archive into a folder with SharpZipLib, from a file path or from an open stream.
 * The path overload only opens the file and hands the stream to the stream overload, which walks
 * the entries in archive order. An optional UnzipCallback is asked before each entry whether to
 * extract it, told after it, and given the result when the run ends. Errors are logged and
 * returned as false instead of being thrown.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class ZipTools
{
    /// <summary>
    /// Told about each entry of an unzip and about its end; by default every entry is extracted.
    /// </summary>
    public class UnzipCallback
    {
        public virtual bool OnPreUnzip(ZipEntry _entry)
        {
            return true;
        }

        public virtual void OnPostUnzip(ZipEntry _entry)
        {
        }

        public virtual void OnFinished(bool _result)
        {
        }
    }

    /// <summary>
    /// Extracts the zip file into the folder, entry by entry, as the callback allows.
    /// </summary>
    public static bool UnzipFile(string _filePathName, string _outputPath, string _password = null, UnzipCallback _unzipCallback = null)
    {
        try
        {
            using (FileStream stream = File.OpenRead(_filePathName))
            {
                return UnzipFile(stream, _outputPath, _password, _unzipCallback);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[ZipTools]: " + e);
            if (_unzipCallback != null)
                _unzipCallback.OnFinished(false);
            return false;
        }
    }

    public static bool UnzipFile(Stream _inputStream, string _outputPath, string _password = null, UnzipCallback _unzipCallback = null)
    {
        bool result = true;
        try
        {
            Directory.CreateDirectory(_outputPath);
            using (ZipInputStream zipStream = new ZipInputStream(_inputStream))
            {
                // Stops the ZipInputStream from closing the caller's stream when it is disposed;
                // the path overload's using block closes the file instead.
                zipStream.IsStreamOwner = false;
                if (!string.IsNullOrEmpty(_password))
                    zipStream.Password = _password;
                ZipEntry entry;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    // Entries with an empty name are skipped before the callback sees them.
                    if (string.IsNullOrEmpty(entry.Name))
                        continue;
                    // When OnPreUnzip returns false, the entry is skipped and OnPostUnzip is not
                    // called for it.
                    if (_unzipCallback != null && !_unzipCallback.OnPreUnzip(entry))
                        continue;
                    string filePathName = Path.Combine(_outputPath, entry.Name);
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(filePathName);
                    }
                    else
                    {
                        // Creates the parent folder, because an archive may list a file without a
                        // separate entry for its folder.
                        Directory.CreateDirectory(Path.GetDirectoryName(filePathName));
                        using (FileStream fileStream = File.Create(filePathName))
                        {
                            zipStream.CopyTo(fileStream);
                        }
                    }
                    if (_unzipCallback != null)
                        _unzipCallback.OnPostUnzip(entry);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[ZipTools]: " + e);
            // The first error ends the loop, but files written before it stay on disk.
            result = false;
        }
        if (_unzipCallback != null)
            _unzipCallback.OnFinished(result);
        return result;
    }
}
