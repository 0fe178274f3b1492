using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using FenbeVex.IoC;
using FenbeVex.Encodings;
using FenbeVex.AssetLoadingSystem;

namespace FenbeVex.FileStorageEngine.Scripts
{
    public class FileStorageManager : Injectable
    {
        [Inject]
        private ILogger logger;
        private string _defaultPath = null;
        
        public FileStorageManager()
        {
            _defaultPath = GetPersistentPath();
        }
       
        public string DefaultPath
        {
            get
            {
                if (_defaultPath == null)
                {
                    _defaultPath = GetPersistentPath();
                }
                return _defaultPath;
            }
        }

        public string LoadText(string fileId, string path = null)
        {
            path = path == null ? DefaultPath : path;
            if (!Directory.Exists(path))
            {
                return null;
            }
            string filePath = Path.Combine(path, fileId);
            if (File.Exists(filePath))
            {
                string text = File.ReadAllText(filePath, MZEncoding.Encoding);
                return text;
            }
            return null;
        }
        public List<string> LoadAllTexts(string path)
        {
            List<string> texts = new List<string>();

            path = path ?? DefaultPath;
            if (!Directory.Exists(path))
            {
                throw new Exception(string.Format("path '{0}' does not exists", path));
            }

            string[] files = Directory.GetFiles(path);

            for (var i = 0; i < files.Length; i++)
            {
                var file = files[i];
                string text = File.ReadAllText(file, MZEncoding.Encoding);
                texts.Add(text);
            }
            return texts;
        }

        public byte[] LoadFile(string fileId, string path = null)
        {
            path = path ?? DefaultPath;
            if (!Directory.Exists(path))
            {
                Log("Text is null, path is not exist " + fileId + ":" + path);
                return null;

            }
            var filePath = path + "/" + fileId;
            if (File.Exists(filePath))
            {
                byte[] data = File.ReadAllBytes(filePath);
                return data;
            }
            return null;
        }
        
        public void SaveText(string fileId, string content, string path = null)
        {
            if (path != null && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            path = path == null ? DefaultPath : path;
            string filePath = path + "/" + fileId;
            File.WriteAllText(filePath, content, MZEncoding.Encoding);
            Flush();
        }

        public DateTime? GetLastWriteTime(string fileId, string path = null)
		{
            path = path ?? DefaultPath;
            if (!Directory.Exists(path))
            {
                Log("Text is null, path is not exist " + fileId + ":" + path);
                return null;
            }
            string filePath = Path.Combine(path, fileId);
            if (!File.Exists(filePath))
            {
                return null;
            }
            return File.GetLastWriteTime(filePath);
        }

        private void Flush()
        {
#if UNITY_WEBGL && !UNITY_EDITOR
            FileSystemUtility.FileSystemSync();
#endif
        }

        public void SaveFile(string fileId, byte[] bytes, string path = null)
        {
            path = path == null ? DefaultPath : path;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            var filePath = path + "/" + fileId;
            File.WriteAllBytes(filePath, bytes);
            Flush();
        }

        public void MoveFiles(string sourcePath, string destinationPath)
        {
            DirectoryInfo sourceDirectoryInfo = new DirectoryInfo(sourcePath);

            DirectoryInfo destinationDirectoryInfo = new DirectoryInfo(destinationPath);
            if (sourceDirectoryInfo != null && destinationDirectoryInfo != null)
            {
                string[] filesList = Directory.GetFiles(sourcePath);
                foreach (String fileName in filesList)
                {
                    string file = Path.GetFileName(fileName);
                    string destinationFile = Path.Combine(destinationPath, file);
                    DeleteFileAtPath(destinationFile);
                    File.Move(fileName, destinationFile);
                }
            }
        }

        public void MoveDirectory(string sourcePath, string destinationPath)
        {
            Directory.Move(sourcePath, destinationPath);   
        }

        public void SaveTextInEditor(string fileId, string content, string path = null)
        {
            path = path == null ? DefaultPath : path;
            string filePath = Path.Combine(path, fileId);
            File.WriteAllText(filePath, content, MZEncoding.Encoding);
            Flush();
        }

        public void DeleteAll(string[] savedGames)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(DefaultPath);
            if (directoryInfo.Exists)
            {
                foreach (var savedGame in savedGames)
                {
                    DeleteFile(savedGame);

                }
                EmptyDirectory(AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH);
                Caching.ClearCache();

                Log(string.Format("delete folder {0} done", directoryInfo.FullName));
            }
            Flush();
        }
        private void Log(string logMessage)
        {
            var logger = this.logger ?? Debug.unityLogger;
            logger.Log(logMessage);
        }

        public void DeleteFile(string fileId)
        {
            string path = DefaultPath + "/" + fileId;
            if (File.Exists(path))
            {
                File.Delete(path);                
            }
            Flush();
        }
        
        public void DeleteFileAtPath(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            Flush();
        }

        public void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                foreach (string directory in Directory.GetDirectories(path))
                {
                    DeleteDirectory(directory);
                }

                try
                {
                    Directory.Delete(path, true);
                }
                catch (IOException)
                {
                    Directory.Delete(path, true);
                }
                catch (UnauthorizedAccessException)
                {
                    Directory.Delete(path, true);
                }
            }
            Flush();
        }
        
        public void DeleteAllChildDirectories(string path)
        {
            if (Directory.Exists(path))
            {
                foreach (string directory in Directory.GetDirectories(path))
                {
                    DeleteDirectory(directory);
                }

            }
        }

        public void DeleteAllChildDirectories(string path, string except)
        {
            if (Directory.Exists(path))
            {
                foreach (string directory in Directory.GetDirectories(path))
                {
                    if (!directory.Contains(except))
                    {
                        DeleteDirectory(directory);
                    }
                }
            }
        }

        public void RenameFristDirectoryInDirectory(string path, string newName)
        {
            if (Directory.Exists(path))
            {
                foreach (string directory in Directory.GetDirectories(path))
                {
                    string newDirectoryPath = Path.Combine(path, newName);
                    if(directory != newDirectoryPath)
                    {
                        MoveDirectory(directory, newDirectoryPath);
                    }
                    break;
                }

            }
        }

        public void EmptyDirectory(string path)
        {
            if (Directory.Exists(DefaultPath + "/" + path))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(DefaultPath + "/" + path);
                foreach (FileInfo file in directoryInfo.GetFiles()) file.Delete();
                foreach (DirectoryInfo subDirectory in directoryInfo.GetDirectories()) subDirectory.Delete(true);
            }
            Flush();
        }

        public bool DirectoryExist(string path)
        {
            return Directory.Exists(path);
        }

        public long GetFileSize(string path)
        {
            long result = -1;
            if (this.FileExist(path))
            {
                FileInfo fileInfo = new FileInfo(path);
                result = fileInfo.Length;
            }

            return result;
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public bool FileExist(string path)
        {
            return File.Exists(path);
        }
        
        public ulong GetFreeDiskspace()
        {

            long result = 1024 * 1024 * 1024; // to be save, when path is not correct and everything will break if result is 0, because is used for division

#if PLATFORM_ANDROID && !UNITY_EDITOR
            AndroidJavaObject stat = new AndroidJavaObject("android.os.StatFs", DefaultPath);
            result = (long)stat.Call<long>("getAvailableBytes");
#endif
            return (ulong)result;
        }
        
        private static string GetPersistentPath()
        {
            string fileLocation = string.Empty;

#if UNITY_ANDROID && !UNITY_EDITOR
            try
            {
                var contextWrapperClass = AndroidJNI.FindClass("android/content/ContextWrapper");
                var getFilesDir = AndroidJNIHelper.GetMethodID(contextWrapperClass, "getFilesDir", "()Ljava/io/File;");
                using (AndroidJavaClass unity3dPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject curentActivity =
                                unity3dPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        var fileObject = AndroidJNI.CallObjectMethod(curentActivity.GetRawObject(), getFilesDir, new jvalue[0]);
                        var fileClass = AndroidJNI.FindClass("java/io/File");
                        var getAbsPath = AndroidJNIHelper.GetMethodID(fileClass, "getAbsolutePath", "()Ljava/lang/String;");
                        fileLocation = AndroidJNI.CallStringMethod(fileObject, getAbsPath, new jvalue[0]);

                        if (fileLocation != null)
                        {
                            Debug.Log("Got internal path: " + fileLocation);
                        }
                        else
                        {
                            Debug.Log("Using fallback path");
                            fileLocation = "/data/data/com.example.game/files";
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }

#elif UNITY_IOS && !UNITY_EDITOR
		    fileLocation = Application.persistentDataPath;
#else
            // Windows, Mac, Linux, Windows store
		    fileLocation = Application.persistentDataPath;
#endif

            return fileLocation;
        }
    }
}
