/*
 * Shows a centered modal window for picking a file or folder and passes the choice to a callback.
 * Show starts it at the app's persistent data folder. While it is shown, OnGUI redraws the window
 * every frame and Browser rebuilds the folder and file lists from the shared location field.
 * Clicking a folder or file moves location to it, so the next frame lists that folder. The action
 * button or Cancel closes the window, and the object is destroyed through Hide.
 */
using System;
using System.IO;
using UnityEngine;
using FenbeVex.UI;


namespace FenbeVex.Common
{
    public class FileBrowserWindow : PopupView
    {
        /// <summary>
        /// Receives the chosen file, or null if nothing could be resolved. It is not called when
        /// the user cancels.
        /// </summary>
        public Action<FileInfo> callback;

        private string title ;
        private string buttonLabel;
        
        private GUISkin skin ;
        
        /// <summary>
        /// Gates OnGUI, so nothing is drawn until Show has been called.
        /// </summary>
        private bool show = false;
        private bool canceled = false;
        
        private string fileName = string.Empty;
        /// <summary>
        /// The path currently browsed, a folder or a file. Browser reads it and rewrites it every
        /// frame.
        /// </summary>
        private string location;
        private DirectoryInfo currentFolder = null;
        private DirectoryInfo directoryInfo = null;
        private DirectoryInfo directorySelection = null;
        private FileInfo fileSelection = null;
        
        
        private Vector2 directoryScroll = new Vector2 (0, 0);
        private Vector2 fileScroll = new Vector2 (0, 0);
        
        
        /// <summary>
        /// Must be called before anything is drawn. A null skin leaves GUI.skin null while drawing,
        /// which makes Unity use its default skin.
        /// </summary>
        public void Show (string title, string buttonLabel, GUISkin skin = null)
        {
            this.title = title;
            this.buttonLabel = buttonLabel;
            this.skin = skin ;
            
            show = true;
            location = Application.persistentDataPath;
        }
        
        /// <summary>
        /// Clears the callback before destroying the object, so no choice can reach it after the
        /// window is gone.
        /// </summary>
        public override void Hide ()
        {
            callback = null ;
            
            Destroy(gameObject);
        }
        
        
        public string GetSelectedPath()
        {
            return location ;
        }
        
        private void OnGUI ()
        {
            if (show) {
                GUI.skin = skin;
                // The window is 430 by 380 and centered. For example, on a 1920x1080 screen it
                // sits at x=(1920-430)/2=745 and y=(1080-380)/2=350.
                GUI.Window (0, new Rect ((Screen.width - 430) / 2, (Screen.height - 380) / 2, 430, 380), ShowFileBrowserWindow, this.title);
                // Restored straight after drawing, so this window's skin does not carry over to
                // other OnGUI code.
                GUI.skin = null;
                
                // Consumes every input event except layout and repaint, so clicks do not reach GUI
                // drawn behind the window.
                if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout) {
                    Event.current.Use ();
                }
            }
        }
        
        private void ShowFileBrowserWindow (int idx)
        {
            if (Browser (ref location, ref directoryScroll, ref fileScroll)) {
                if (!canceled) {
                    if (callback != null) {
                        FileInfo selection = null;
                        // A file picked in the list wins. Otherwise the path is built from the
                        // current folder and the typed name. With neither, the callback gets null.
                        if (fileSelection != null) {
                            selection = fileSelection;
                        }
                        else if (directoryInfo != null && fileName != string.Empty) {
                            selection = new FileInfo (directoryInfo.FullName + @"/" + fileName);
                        }
                        
                        callback (selection);
                    }
                }
                
                show = false;
                this.Hide();
            }
        }
        
        /// <summary>
        /// Called once per frame. It returns true when the action button or Cancel was pressed, and
        /// Cancel also sets canceled.
        /// </summary>
        private bool Browser (ref string location, ref Vector2 directoryScroll, ref Vector2 fileScroll)
        {
            bool path_selected = false;
            // The selection is rebuilt from location every frame. If location is a folder it is
            // listed directly; if it is a file, its containing folder is listed.
            fileSelection = new FileInfo (location);
            if ((fileSelection.Attributes & FileAttributes.Directory) == FileAttributes.Directory) {
                directoryInfo = new DirectoryInfo (location);
            }
            else {
                directoryInfo = fileSelection.Directory;
            }
            
            int fontSize ;
            
            GUILayout.BeginArea (new Rect (10, 20, 410, 20));
            GUILayout.BeginHorizontal ();
            
            DirectoryInfo parentDirInfo = directoryInfo == null ? null : directoryInfo.Parent;
            bool isDrillUpSupported = parentDirInfo != null;
            bool isDirReachable = false;
            // Enables Up only when a parent exists and its subfolders can be read. Any exception
            // from that probe leaves the button disabled.
            try
            {
                if (isDrillUpSupported)
                {
                    parentDirInfo.GetDirectories();
                    isDirReachable = true;
                }
            }
            catch
            {
            }

            GUI.enabled = isDrillUpSupported && isDirReachable;
            
            // The Up button is not drawn at all when location is exactly "/".
            bool isRootDrill = (location != @"/");
            if (isRootDrill && GUILayout.Button("Up", GUILayout.ExpandWidth(false)))
            {
                directoryInfo = directoryInfo.Parent;
                location = directoryInfo.FullName;
            }
            GUI.enabled = true;
            GUILayout.Label(location);
            
            
            GUILayout.EndHorizontal ();
            GUILayout.EndArea ();
            
            GUILayout.BeginArea (new Rect (10, 40, 200, 300));
            GUILayout.Label ("Directories:");
            directoryScroll = GUILayout.BeginScrollView (directoryScroll);
            
            try {
                
                DirectoryInfo[] dirInfos = directoryInfo.GetDirectories ();	
                
                directorySelection = FileSystemSelectionUtilities.SelectList (dirInfos, null, null, null) as DirectoryInfo;
                
            }
            catch (Exception ex) {
                GUILayout.Label ("permision denied " + ex.Message);
            }
            
            
            GUILayout.EndScrollView ();
            
            GUILayout.EndArea ();
            
            // A clicked folder becomes the new location, and the next frame lists its contents.
            location = directorySelection == null ? location : directorySelection.FullName;
            
            GUILayout.BeginArea (new Rect (220, 40, 200, 300));
            GUILayout.Label ("Files:");
            fileScroll = GUILayout.BeginScrollView (fileScroll);	
            try {
                FileInfo[] files = directoryInfo.GetFiles ();
                
                
                fileSelection = FileSystemSelectionUtilities.SelectList (files, null, null, null) as FileInfo;
            }
            catch (Exception ex) {
                // A folder whose contents cannot be read shows the exception message in place of
                // the list.
                GUILayout.Label ("permision denied " + ex.Message);
            }
            
            GUILayout.EndScrollView ();
            GUILayout.EndArea ();
            
            GUILayout.BeginArea (new Rect (10, 350, 410, 20));
            GUILayout.BeginHorizontal ();
            
            // A picked file sets both the location and the editable name. The name field keeps
            // whatever was typed unless a file is picked.
            location = fileSelection == null ? location : fileSelection.FullName;
            fileName = fileSelection == null ? fileName : fileSelection.Name;
            fileName = GUILayout.TextArea (fileName);
            Vector2 size = GUI.skin.GetStyle ("Button").CalcSize (new GUIContent (buttonLabel));
            
            
            // Each button is sized to its label's natural width in the Button style, so long
            // labels are not clipped.
            fontSize = (int)size.x;
            if (GUILayout.Button (buttonLabel, GUILayout.Width (fontSize))) {
                path_selected = true;
            }
            fontSize = (int)GUI.skin.GetStyle ("Button").CalcSize (new GUIContent ("Cancel")).x;
            if (GUILayout.Button ("Cancel", GUILayout.Width (fontSize))) {
                path_selected = true;
                canceled = true;
            }
            
            GUILayout.EndHorizontal ();
            GUILayout.EndArea ();
            
            return path_selected;
        }
    }
}
