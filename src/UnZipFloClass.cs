/*
 * Extracts a zip archive on a background thread and records each extracted file in the fileList
 * table of the app database. unZipFile stores its arguments in static fields, shows a wait sprite
 * and starts UnZip. A second call before the first finishes overwrites the first's inputs. UnZip
 * sets bRun to false on every way out and leaves any exception text in m_strException, so callers
 * poll these two fields.
 */
using System;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class UnZipFloClass
{
    private void UnZip()
    {
        Thread.Sleep(500);
        // Cleared first so that text from an earlier run cannot be read as this run's result.
        m_strException = string.Empty;
        if (!File.Exists(m_strTargetFile))
        {
            // A missing archive ends the run with m_strException still empty.
            bRun = false;
            return;
        }
        if (!Directory.Exists(m_fileDir))
        {
            Directory.CreateDirectory(m_fileDir);
        }
        ZipInputStream zipInputStream = null;
        ZipEntry theEntry = null;
        string strFilePath;
        FileStream fileStream = null;
        try
        {
            zipInputStream = new ZipInputStream(File.OpenRead(m_strTargetFile));
            while ((theEntry = zipInputStream.GetNextEntry()) != null)
            {
                // Entries with an empty name are skipped.
                if (!(theEntry.Name != string.Empty))
                {
                    continue;
                }
                strFilePath = Path.Combine(m_fileDir, theEntry.Name);
                // An entry that leads out of the target folder (a ../ part or an absolute path)
                // fails the unzip instead of being written there.
                if (!Path.GetFullPath(strFilePath).StartsWith(Path.GetFullPath(m_fileDir).TrimEnd('/', '\\') + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    throw new IOException("Zip entry outside the target folder: " + theEntry.Name);
                }
                // Folder entries end in a separator, so they only create the folder and have no
                // data to copy.
                if (strFilePath.EndsWith("/") || strFilePath.EndsWith("\\"))
                {
                    if (!Directory.Exists(strFilePath))
                    {
                        Directory.CreateDirectory(strFilePath);
                    }
                    continue;
                }
                // FileMode.OpenOrCreate does not truncate, so an older, longer file would keep its
                // tail bytes unless it is deleted first.
                if (File.Exists(strFilePath))
                {
                    File.Delete(strFilePath);
                }
                // A file may come before its folder's entry, or with none at all.
                Directory.CreateDirectory(Path.GetDirectoryName(strFilePath));
                fileStream = File.Open(strFilePath, FileMode.OpenOrCreate);
                // Copies in 2048-byte chunks until Read returns 0 at the end of the entry.
                int size = 2048;
                byte[] data = new byte[2048];
                while (true)
                {
                    size = zipInputStream.Read(data, 0, data.Length);
                    if (size > 0)
                    {
                        fileStream.Write(data, 0, size);
                        continue;
                    }
                    break;
                }
                fileStream.Close();
                fileStream = null;
                // A new database connection is opened for each file and closed in the finally
                // block even if the insert throws.
                DateBase dateBase = new DateBase("URI=file:"+FW_LoadingNewScript.appDBPath);
                // Single quotes are doubled so the values stay inside their SQL literals; for
                // example, it's.mp3 becomes 'it''s.mp3'. A null zip name is stored as an empty
                // string.
                string cmdText = "INSERT OR REPLACE INTO fileList(term,filePath,zipName) VALUES (" + m_nTermIdx + ",'" + strFilePath.Replace("'", "''") + "','" + (m_strFileName ?? string.Empty).Replace("'", "''") + "')";
                try
                {
                    dateBase.ExecuteQuery(cmdText);
                }
                finally
                {
                    dateBase.CloseSqlConnection();
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception stops the whole extraction. Files written before it stay on disk along
            // with their table rows.
            Debug.Log("UnZip() Exception = " + ex);
            m_strException = ex.ToString();
            bRun = false;
            return;
        }
        finally
        {
            if (fileStream != null)
            {
                fileStream.Close();
                fileStream = null;
            }
            if (theEntry != null)
            {
                theEntry = null;
            }
            if (zipInputStream != null)
            {
                zipInputStream.Close();
                zipInputStream = null;
            }
            GC.Collect();
            GC.Collect(1);
        }
        bRun = false;
    }

    public static string m_strTargetFile;
    public static string m_fileDir;
    public static string m_strFileName;
    public static int m_nTermIdx;
    public static GameObject goWaitting;
    public static string m_strException;
    public static bool bRun = true;
    /// <summary>
    /// The wait sprite sits at the origin with z 1 and is not removed here. bRun is set to true
    /// before the thread starts, so a caller that polls right away does not see the previous run's
    /// false.
    /// </summary>
    public void unZipFile(string TargetFile, string fileDir,string strFileName,int nTermIdx)
    {
        m_strTargetFile = TargetFile;
        m_fileDir = fileDir;
        m_strFileName = strFileName;
        m_nTermIdx = nTermIdx;
        Sprite sp = Resources.Load<Sprite>("FW_Image/waitting");
        goWaitting = new GameObject();
        goWaitting.AddComponent<SpriteRenderer>();
        goWaitting.GetComponent<SpriteRenderer>().sprite = sp;
        goWaitting.transform.position = new Vector3(0, 0, 1f);
        goWaitting.name = "goWaitting";
        bRun = true;
        new Thread(UnZip) { IsBackground = true }.Start();
    }
    /// <summary>
    /// MD5 gives 16 bytes, written as 32 uppercase hex characters. Any failure, including a missing
    /// file, is thrown again as a plain Exception that keeps only the original message.
    /// </summary>
    public static string GetMD5HashFromFile(string filePath)
    {
        try
        {
            FileStream fileStream = new FileStream(filePath, FileMode.Open);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(fileStream);
            fileStream.Close();
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                stringBuilder.Append(hash[i].ToString("x2"));
            }
            return stringBuilder.ToString().ToUpper();
        }
        catch (Exception arg)
        {
            throw new Exception("GetMD5HashFromFile() fail,error:" + arg.Message);
        }
    }
}
