using System;
using System.Collections.Generic;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.Utilities;

namespace FenbeVex.Core.Utilities.IO
{
/// <summary>
/// File tree that allows to retrieve files from asset bundles. Each bundle must contain file tree metadata description
/// </summary>
    public class FileTree
    {
        /// <summary>
        /// Root directory node of the file tree.
        /// </summary>
        private FileNode rootNode = new FileNode();
        /// <summary>
        /// Adds a file to the file tree
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="extention">Extention.</param>
        /// <param name="guid">GUID.</param>
        /// <param name="bundleName">Bundle name.</param>
        public void AddFile(string path, string extention, string @guid, string bundleName)
        {
            // Every segment but the last is a directory. "a/b/c" files the entry under a/b.
            var splittedPath = path.Split('/');

            var currentNode = rootNode;
            for (int i = 0; i < splittedPath.Length - 1; ++i)
            {
                var dirName = splittedPath[i];
                FileNode newNode;
                if (!currentNode.dirs.TryGetValue(dirName, out newNode))
                {
                    newNode = new FileNode();
                    currentNode.dirs[dirName] = newNode;
                }
                
                currentNode = newNode;
            }
            
            // extention must include its dot. The stored asset path keeps the full relative path.
            var info = new AssetInfo(bundleName, AssetsLoadingConsts.ASSET_BUNDLE_RESOURCE_PATH + "/" + path + extention, guid); 
            // Duplicates are not checked, so adding the same path twice gives two entries.
            currentNode.files.Add(info);
        }
        
        /// <summary>
        /// Gets the files by full ptah. Path doesn't support roots containing "..", asterisks nad other stuff
        /// </summary>
        /// <returns>The files.</returns>
        /// <param name="path">Path.</param>
        /// <param name="withSubDirs">If set to <c>true</c> with sub dirs.</param>
        public IList<AssetInfo> GetFiles(string path, bool withSubDirs = false)
        {
            var splittedPath = path.Split('/');

            var currentNode = rootNode;

            // Every segment, including the last, must be a directory. An empty path or a trailing
            // '/' looks up a directory named "".
            for (int i = 0; i < splittedPath.Length; ++i)
            {
                var dirName = splittedPath[i];
                if (!currentNode.dirs.TryGetValue(dirName, out currentNode))
                {
                    throw new Exception("Path " + path + " not found");
                }
            }

            if (!withSubDirs)
            {
                // Returns the node's own list, so changes by the caller alter the tree.
                return currentNode.files;
            }
            else
            {
                var result = new List<AssetInfo>(currentNode.files);
                var nodes = new List<FileNode>(currentNode.dirs.Values);

                while (nodes.Count > 0)
                {
                    var node = nodes.Pop();
                    result.AddRange(node.files);
                    // Order across subdirectories follows the work list and dictionary order, not
                    // path order.
                    nodes.AddRange(node.dirs.Values);
                }

                return result;
            }
        }
    }

    /// <summary>
    /// File node that is contained in the file tree
    /// </summary>
    public class FileNode
    {
        /// <summary>
        ///  List describing all files in a directory
        /// </summary>
        public List<AssetInfo> files = new List<AssetInfo>();
        /// <summary>
        /// Keyed by a single path segment, compared case-sensitively.
        /// </summary>
        public Dictionary<string, FileNode> dirs = new Dictionary<string, FileNode>();
    }
}
