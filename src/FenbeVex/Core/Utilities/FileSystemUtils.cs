using System;
using System.IO;
using FenbeVex.Utilities;

namespace FenbeVex.Core.Utilities
{
    public static class FileSystemUtils
    {
        /// <summary>
        /// 指定ファイルのパスを、返します
        /// </summary>
        /// <param name="sourcePath">ソースパス</param>
        /// <param name="pathToAdd">追加パス</param>
        /// <returns>ファイルのパス</returns>
        public static string AppendPath(this string sourcePath, string pathToAdd)
        {
            return Path.Combine(sourcePath, pathToAdd);
        }

        /// <summary>
        /// 指定ファイルの拡張子を変更します。
        /// </summary>
        /// <param name="sourcePath">ソースパス</param>
        /// <param name="newExtension">新しい拡張子</param>
        /// <returns>拡張子</returns>
        public static string AlterExtension(this string sourcePath, string newExtension)
        {
            // newExtension must carry its dot, e.g. "a/b.txt" with ".json" gives "a/b.json".
            var dirName = Path.GetDirectoryName(sourcePath);
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(sourcePath);

            // Joins with '/'. A bare file name has an empty directory, so "b.txt" becomes
            // "b.json".
            if (dirName == string.Empty)
            {
                return fileNameWithoutExtension + newExtension;
            }

            return dirName + "/" + fileNameWithoutExtension + newExtension;
        }

        /// <summary>
        /// Returns a string containing directory's name
        /// </summary>
        public static string GetDirName(string dirName)
        {
            // Backslashes are normalized so both separators split. A trailing separator makes the
            // last segment empty: "a/b/" gives "".
            dirName = dirName.Replace('\\', '/');

            var splittedString = dirName.Split('/');
            return splittedString.Last();
        }

        /// <summary>
        /// Returns a string containing file's extention from given file name
        /// </summary>
        public static string GetFileExtension(string filename)
        {
            // A name without a dot comes back whole. "x.tar.gz" gives "gz".
            var splittedString = filename.Split('.');
            return splittedString.Last();
        }

        /// <summary>
        /// Copy directory to a new directory
        /// </summary>
        public static void CopyTo(this DirectoryInfo source, DirectoryInfo target, bool recursive)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (target == null)
            {
                throw new ArgumentNullException("destDirectory");
            }

            // Check if the source directory exists
            if (!source.Exists)
            {
                throw new DirectoryNotFoundException("Source directory not found: " + source.FullName);
            }

            // Check if destination directory exists
            if (!target.Exists)
            {
                // Create the destination directory
                target.Create();
            }

            // Refresh so the listing reflects the current disk state rather than cached info.
            source.Refresh();

            // Get the files in the source directory and copy to the destination directory
            foreach (var sourceFile in source.GetFiles())
            {
                sourceFile.Refresh();
                // Existing files in the target are overwritten.
                sourceFile.CopyTo(Path.Combine(target.FullName, sourceFile.Name), true);
            }

            if (!recursive)
            {
                return;
            }

            foreach (var sourceSubDir in source.GetDirectories())
            {
                sourceSubDir.Refresh();
                var newTargetDirectory = new DirectoryInfo(Path.Combine(target.FullName, sourceSubDir.Name));
                // Each level creates its own target directory through the Exists check above.
                CopyTo(sourceSubDir, newTargetDirectory, recursive);
            }
        }
    }
}
