/*
 * Draws one Unity IMGUI button per file-system entry and tracks a single selection, returning the
 * updated selection for the caller to pass back in next frame. The first SelectList names entries
 * itself and toggles on click. The second hands drawing to a caller-supplied delegate whose return
 * value decides selection.
 */
using System.Collections;
using System.IO;
using UnityEngine;

namespace FenbeVex.Common
{
    public static class FileSystemUtil
    {
        public static object SelectList(ICollection list, FileSystemInfo selected, GUIStyle defaultStyle, GUIStyle selectedStyle)
        {
            foreach (var fileSystemInfo in list)
            {
                // An element that is not a FileSystemInfo throws InvalidCastException here.
                FileSystemInfo fileInfo = (FileSystemInfo)fileSystemInfo;
                // A null entry ends the loop, so entries after the first null are never drawn.
                if (fileInfo == null) break;

                string name;
                if (fileInfo is FileInfo)
                {
                    name = (fileInfo as FileInfo).Name;
                }
                else if (fileInfo is DirectoryInfo)
                {
                    name = (fileInfo as DirectoryInfo).Name;
                }
                else
                {
                    name = fileInfo.ToString();
                }

                if (GUILayout.Button(name))
                {
                    // Clicking the selected entry clears the selection, and clicking any other
                    // entry replaces it.
                    if (selected == fileInfo)
                    {
                        selected = null;
                    }
                    else
                    {
                        selected = fileInfo;
                    }
                }
            }
            return selected;
        }

        public delegate bool OnListItemGUI(object item, bool selected, ICollection list);
        public static object SelectList(ICollection list, FileSystemInfo selected, OnListItemGUI itemHandler)
        {
            // Iterating a copy lets the handler, which receives the original list, change that
            // list mid-loop without invalidating this enumerator.
            var tempList = new ArrayList(list);

            foreach (FileSystemInfo fileSystemInfo in tempList)
            {
                if (itemHandler(fileSystemInfo, fileSystemInfo == selected, list))
                    selected = fileSystemInfo;
                else if (selected == fileSystemInfo)
                    selected = null;

            }
            return selected;
        }
    }

}
