/*
 * Saves a base64-encoded upload under a root folder for subclasses through SaveFile. SaveFile
 * creates the root if needed, appends the name with forward slashes turned to backslashes, refuses
 * any path that resolves outside the root, then decodes and writes. Check and write failures
 * return false instead of throwing.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Web.Script.Serialization;

namespace PELNONO.Solbedex.App.Services.BAL
{
    public class UploadFile
    {
        // Help-desk and suggestion attachments are documents or images; their folders are served by the web site.
        protected static readonly string[] AttachmentTypes = { ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".txt", ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        protected bool SaveFile(string base64String, string fileName, string rootPath)
        {
            CheckDirectory(rootPath);
            fileName = rootPath + fileName.Replace("/", "\\");

            if (!IsInsideRoot(fileName, rootPath))
            {
                return false;
            }

            return WriteBase64File(base64String, fileName);
        }

        private bool IsInsideRoot(string filePath, string rootPath)
        {
            try
            {
                string rootFull = Path.GetFullPath(rootPath);
                if (rootPath.EndsWith("\\") || rootPath.EndsWith("/"))
                {
                    rootFull = rootFull.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                }
                string fileFull = Path.GetFullPath(filePath);
                // The length check rejects the root itself, as from an empty name.
                return fileFull.Length > rootFull.Length
                    && fileFull.StartsWith(rootFull, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // Paths that GetFullPath cannot resolve count as outside.
                return false;
            }
        }

        private string CheckDirectory(string folPath)
        {
            if (!Directory.Exists(folPath))
            {
                Directory.CreateDirectory(folPath);
            }
            return folPath;
        }

        private bool WriteBase64File(string base64String, string phPath)
        {
            try
            {
                // Decoded and written beside the old file first, so a failed upload keeps it.
                byte[] bytes = Convert.FromBase64String(base64String);
                File.WriteAllBytes(phPath + ".part", bytes);
                if (File.Exists(phPath))
                {
                    // File.Move fails when the target exists, so the old file is removed first.
                    File.Delete(phPath);
                }
                File.Move(phPath + ".part", phPath);
                return true;
            }
            catch
            {
                return false;
            }
        }


    }
}
