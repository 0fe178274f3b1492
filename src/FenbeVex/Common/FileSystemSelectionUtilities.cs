using System;
using System.Collections;
using System.IO;
using UnityEngine;


namespace FenbeVex.Common
{
    /// <summary>
    /// Contains static methods to assist with creating a GUI for accessing files in Unity
    /// </summary>
    public static class FileSystemSelectionUtilities
    {
        /// <summary>
        /// Creates a GUI to select a given collection.
        /// </summary>
        /// <param name="list">Collection of FileSystemInfo objhects to select from. Includes CFileInfo and CDirectoryInfo.</param>
        /// <param name="selected">The currently selected item, if any.</param>
        /// <param name="defaultStyle">The style to use for non selected items.</param>
        /// <param name="selectedStyle">The style to use for selected items.</param>
        /// <returns>The FileSystemInfo selected. Multiple selections possible.</returns>
        public static System.Object SelectList(ICollection list, FileSystemInfo selected, GUIStyle defaultStyle, GUIStyle selectedStyle)
        {
            // Draws one button per entry; clicking the selected entry clears the selection,
            // clicking any other entry selects it.
            foreach (FileSystemInfo fileSystemInfo in list)
            {
                // A null entry ends the loop, so anything after a null in the collection is never
                // drawn.
                if (fileSystemInfo == null)
                    break; //there is a bug: sometimes MoveNext is called infinitely after last collection element.
                string name;
                // Files and directories show their bare name; any other FileSystemInfo falls back
                // to ToString.
                if (fileSystemInfo is FileInfo)
                    name = (fileSystemInfo as FileInfo).Name;
                else if (fileSystemInfo is DirectoryInfo)
                    name = (fileSystemInfo as DirectoryInfo).Name;
                else
                    name = fileSystemInfo.ToString();
                if (GUILayout.Button(name, selected == fileSystemInfo ? selectedStyle : defaultStyle))
                {
                    if (selected == fileSystemInfo)
                        selected = null;
                    else
                        selected = fileSystemInfo;

                }
            }
            // Returns the item passed in when no button was clicked this frame.
            return selected;
        }


        public delegate bool OnListItemGUI(System.Object item, bool selected, ICollection list);
        public static System.Object SelectList(ICollection list, FileSystemInfo selected, OnListItemGUI itemHandler)
        {
            // The handler receives the live list, so iteration runs over a copy in case the
            // handler changes the list.
            ArrayList tempList = new ArrayList(list);

            foreach (FileSystemInfo fileSystemInfo in tempList)
            {
                // A false return only clears the selection when this item was the selected one.
                if (itemHandler(fileSystemInfo, fileSystemInfo == selected, list))
                    selected = fileSystemInfo;
                else if (selected == fileSystemInfo)
                    selected = null;

            }
            return selected;
        }
    }
}
