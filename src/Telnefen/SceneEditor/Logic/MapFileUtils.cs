/*
 * Static editor helpers for path normalising, recursive directory copying, deriving the active
 * scene's short name and walking directory trees. The three WalkTree overloads share one iterative
 * traversal that pops directories from the end of a LinkedList, skips missing or hidden ones,
 * reports each file through DoFile and each non-hidden subdirectory through DoDirectory, and stops
 * when either returns false. FileScanner feeds GetFileList by appending to the caller's list.
 * TreeDeleter only records paths during the walk and deletes them in Dispose, so RemoveTree's
 * using block must finish the walk before anything is removed. SceneEditorWalker collects scene
 * files whose parts match a map pattern.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEditor;
using System.Diagnostics;
using UnityEngine.SceneManagement;

namespace Telnefen.SceneEditor.Logic
{
    public class MapFileUtils
    {
        /// <summary>
        /// Turns every backslash into '/' and adds a trailing '/' unless the string is empty; for
        /// example "C:\a\b" becomes "C:/a/b/" and "" stays "".
        /// </summary>
        static public string StandardisePath(string init)
        {
            string s = init.Replace('\\', '/');
            if (s.Length > 0 && s[s.Length - 1] != '/')
                s += '/';

            return s;
        }

        /// <summary>
        /// Copies srcPath into aimPath recursively, overwriting existing files, and creates aimPath
        /// if needed. Each recursion level has its own try, so a failure inside a subdirectory ends
        /// only that subdirectory's copy and the parent carries on with its next entry.
        /// </summary>
        static public void CopyDir(string srcPath, string aimPath)
        {
            try
            {
                // 检查目标目录是否以目录分割字符结束如果不是则添加
                if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
                    aimPath += Path.DirectorySeparatorChar;
                // 判断目标目录是否存在如果不存在则新建
                if (!Directory.Exists(aimPath))
                    Directory.CreateDirectory(aimPath);
                // 得到源目录的文件列表，该里面是包含文件以及目录路径的一个数组
                string[] fileList = Directory.GetFileSystemEntries(srcPath);
                //遍历所有的文件和目录
                foreach (string file in fileList)
                {
                    //先当作目录处理如果存在这个目录就递归Copy该目录下面的文件
                    if (Directory.Exists(file))
                        CopyDir(file, aimPath + Path.GetFileName(file));
                    //否则直接Copy文件
                    else
                        File.Copy(file, aimPath + Path.GetFileName(file), true);
                }
            }
            catch
            {
                // Any exception at this level, including the index error from an empty aimPath,
                // ends this call with just this message; files already copied stay in place.
                System.Console.WriteLine("无法复制!");
            }
        }

        /// <summary>
        /// Takes the active scene name, keeps the segment after the last '/' and cuts it at its
        /// first '.'; for example "Levels/map01.a.b" gives "map01".
        /// </summary>
        static public string GetCurrentSceneName()
        {
            string[] sArray = SceneManager.GetActiveScene().name.Split('/');
            string sScene = string.Empty;
            if (sArray.Length == 0)
            {
                sScene = SceneManager.GetActiveScene().name;
            }

            int lIndex = sArray[sArray.Length - 1].IndexOf('.');
            if (lIndex != -1)
            {
                sScene = sArray[sArray.Length - 1].Substring(0, lIndex);
            }
            else
            {
                sScene = sArray[sArray.Length - 1];
            }
            return sScene;
        }

        /// <summary>
        /// Collects file paths into a list the caller owns, so results are visible through the
        /// caller's reference without a return value.
        /// </summary>
        public class FileScanner
        {
            public FileScanner(List<string> fs, Func<string, bool> aFilter, bool aRecursive)
            {
                _allFiles = fs;
                _filter = aFilter;
                _recursive = aRecursive;
            }

            public bool IsRecursive()
            {
                return _recursive;
            }

            /// <summary>
            /// The filter excludes: a name is kept when there is no filter or the filter returns
            /// false. Always returns true, so the walk is never stopped early.
            /// </summary>
            public bool DoFile(string name)
            {
                if (_filter == null || _filter(name) == false)
                    _allFiles.Add(name);
                return true;
            }

            /// <summary>
            /// Directories are neither recorded nor refused; returning true keeps the walk going.
            /// </summary>
            public bool DoDirectory(string name)
            {
                return true;
            }

            public string FileSearchPattern()
            {
                return "*";
            }

            public string DirectorySearchPattern()
            {
                return "*";
            }

            // Fields.
            List<string> _allFiles;
            Func<string, bool> _filter;
            bool _recursive;
        }

        /// <summary>
        /// Depth-first walk without recursion: the last pending entry is taken first, so sibling
        /// subdirectories are visited in reverse of GetDirectories order. Each directory's files
        /// are reported before any of its subdirectories is visited.
        /// </summary>
        static public void WalkTree(string dirName, FileScanner walker)
        {
            dirName = StandardisePath(dirName);
            LinkedList<string> pending = new LinkedList<string>();
            pending.AddLast(dirName);

            while (pending.Count > 0)
            {
                // Taking from the end makes the list behave as a stack.
                string current = pending.Last.Value;
                pending.RemoveLast();
                DirectoryInfo dirInfo = new DirectoryInfo(current);
                // A hidden or missing root yields nothing at all; hidden subdirectories are pushed
                // below but dropped here, so their contents are never reported.
                if (!dirInfo.Exists ||
                    (dirInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    continue;

                // Add Files in current directory.
                FileInfo[] files = dirInfo.GetFiles(walker.FileSearchPattern());
                // Hidden files inside visible directories are still reported, because only
                // directories are checked for the hidden attribute.
                foreach (var fileInfo in files)
                {
                    string path = current;
                    // The root ends in '/' after StandardisePath, while subdirectory paths built
                    // below do not, so both join forms are needed.
                    if (path[path.Length - 1] == '/')
                        path += fileInfo.Name;
                    else
                        path = path + '/' + fileInfo.Name;
                    // A false from the walker ends the whole walk, not just the current directory.
                    if (!walker.DoFile(path))
                        return;
                }

                // Recursion
                if (walker.IsRecursive())
                {
                    // Subdirectories are scanned only when the walker asks for recursion;
                    // otherwise only the root's files are reported.
                    DirectoryInfo[] directorys = dirInfo.GetDirectories(walker.DirectorySearchPattern());
                    foreach (var subDir in directorys)
                    {
                        string path = current;
                        if (path[path.Length - 1] == '/')
                            path += subDir.Name;
                        else
                            path = path + '/' + subDir.Name;

                        // Add Subdirectories to the LinkedList for scanning.
                        pending.AddLast(path);

                        // A hidden subdirectory is still pushed but gets no DoDirectory call, so
                        // walkers that record directories never see it.
                        FileAttributes attributes = File.GetAttributes(path);
                        if ((attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                        {
                            if (!walker.DoDirectory(path))
                                return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns '/'-separated paths starting with the standardised root; for example
        /// GetFileList("Assets\Maps", n =&gt; n.EndsWith(".meta")) returns "Assets/Maps/a.txt" and
        /// "Assets/Maps/sub/b.txt" but no .meta files. Recursion defaults to on.
        /// </summary>
        static public List<string> GetFileList(string path, Func<string, bool> filter, bool recursive = true)
        {
            List<string> records = new List<string>();
            FileScanner fs = new FileScanner(records, filter, recursive);
            WalkTree(path, fs);
            return records;
        }

        /// <summary>
        /// Deletes the files and folders the walk finds, which leaves out anything inside hidden
        /// folders. Returns true if anything was found. delSelf then removes dirName itself when
        /// nothing is left in it.
        /// </summary>
        static public bool RemoveTree(string dirName, bool delSelf = false)
        {
            int count = 0;
            using (TreeDeleter td = new TreeDeleter())
            {
                WalkTree(dirName, td);
                // The count is read before Dispose runs at the closing brace, so it reflects what
                // the walk found, not what was actually deleted.
                count = td.DirList.Count + td.FileList.Count;
            }
            if (delSelf)
            {
                // The root is never in the deleter's lists, so it can only go here, and only once
                // it is empty.
                if (Directory.Exists(dirName) && Directory.GetFileSystemEntries(dirName).Length == 0)
                {
                    Directory.Delete(dirName);
                }
            }
            return count != 0;
        }

        /// <summary>
        /// Records paths during the walk and defers all deletion to Dispose, so the walk never
        /// enumerates directories it is changing.
        /// </summary>
        public class TreeDeleter : IDisposable
        {
            /// <summary>
            /// Filled in walk order; public so RemoveTree can count entries before disposal.
            /// </summary>
            public List<string> FileList = new List<string>();
            public List<string> DirList = new List<string>();

            public bool IsRecursive()
            {
                return true;
            }

            public bool DoFile(string name)
            {
                FileList.Add(name);
                return true;
            }

            public bool DoDirectory(string name)
            {
                DirList.Add(name);
                return true;
            }

            public void Dispose()
            {
                // Files go first so that the recorded folders can become empty.
                for (int i = 0; i < FileList.Count; i++)
                {
                    File.Delete(FileList[i]);
                }
                // A directory is recorded only after its parent, so walking backwards deletes
                // children before parents; for example [a, a/b] deletes a/b, then a.
                for (int i = DirList.Count - 1; i >= 0; --i)
                {
                    // A folder that still holds hidden entries is kept, together with them.
                    if (Directory.GetFileSystemEntries(DirList[i]).Length == 0)
                        Directory.Delete(DirList[i]);
                }
            }
        }

        /// <summary>
        /// Same traversal as the FileScanner overload with fixed "*" patterns; TreeDeleter never
        /// returns false and always recurses, so the whole visible tree is covered.
        /// </summary>
        static public void WalkTree(string dirName, TreeDeleter walker)
        {
            dirName = StandardisePath(dirName);
            LinkedList<string> pending = new LinkedList<string>();
            pending.AddLast(dirName);

            while (pending.Count > 0)
            {
                string current = pending.Last.Value;
                pending.RemoveLast();
                DirectoryInfo dirInfo = new DirectoryInfo(current);
                if (!dirInfo.Exists ||
                    (dirInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    continue;

                // Add Files in current directory.
                FileInfo[] files = dirInfo.GetFiles("*");
                foreach (var fileInfo in files)
                {
                    string path = current;
                    if (path[path.Length - 1] == '/')
                        path += fileInfo.Name;
                    else
                        path = path + '/' + fileInfo.Name;
                    if (!walker.DoFile(path))
                        return;
                }
                // Recursion
                if (walker.IsRecursive())
                {
                    DirectoryInfo[] directorys = dirInfo.GetDirectories("*");
                    foreach (var subDir in directorys)
                    {
                        string path = current;
                        if (path[path.Length - 1] == '/')
                            path += subDir.Name;
                        else
                            path = path + '/' + subDir.Name;

                        // Add Subdirectories to the LinkedList for scanning.
                        pending.AddLast(path);

                        FileAttributes attributes = File.GetAttributes(path);
                        if ((attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                        {
                            if (!walker.DoDirectory(path))
                                return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same traversal again for SceneEditorWalker, which also always recurses and never stops
        /// the walk.
        /// </summary>
        static public void WalkTree(string dirName, SceneEditorWalker walker)
        {
            dirName = StandardisePath(dirName);
            LinkedList<string> pending = new LinkedList<string>();
            pending.AddLast(dirName);

            while (pending.Count > 0)
            {
                string current = pending.Last.Value;
                pending.RemoveLast();
                DirectoryInfo dirInfo = new DirectoryInfo(current);
                if (!dirInfo.Exists ||
                    (dirInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    continue;

                // Add Files in current directory.
                FileInfo[] files = dirInfo.GetFiles("*");
                foreach (var fileInfo in files)
                {
                    string path = current;
                    if (path[path.Length - 1] == '/')
                        path += fileInfo.Name;
                    else
                        path = path + '/' + fileInfo.Name;
                    if (!walker.DoFile(path))
                        return;
                }
                // Recursion
                if (walker.IsRecursive())
                {
                    DirectoryInfo[] directorys = dirInfo.GetDirectories("*");
                    foreach (var subDir in directorys)
                    {
                        string path = current;
                        if (path[path.Length - 1] == '/')
                            path += subDir.Name;
                        else
                            path = path + '/' + subDir.Name;

                        // Add Subdirectories to the LinkedList for scanning.
                        pending.AddLast(path);

                        FileAttributes attributes = File.GetAttributes(path);
                        if ((attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                        {
                            if (!walker.DoDirectory(path))
                                return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 查找Unity场景文件
        /// </summary>
        public class SceneEditorWalker
        {
            /// <summary>
            /// Full paths of accepted scene files, in walk order.
            /// </summary>
            public List<string> fileList = new List<string>();
            /// <summary>
            /// Anchored at the start: "map" followed by at least one digit, so "map12_x" matches
            /// and "amap1" does not.
            /// </summary>
            static public Regex pattern = new Regex(@"^map\d+");
            /// <summary>
            /// Tests a name exactly as given, with no path splitting.
            /// </summary>
            static public bool IsSceneFile(string name)
            {
                return pattern.IsMatch(name);
            }
            public bool DoDirectory(string name)
            {
                return true;
            }

            public bool IsRecursive()
            {
                return true;
            }

            /// <summary>
            /// Splits the full path with SceneEditorSystem.SplitFullFilename and tests the three
            /// out values as named here. Always returns true, so rejected files never stop the
            /// walk.
            /// </summary>
            public bool DoFile(string name)
            {
                string path;
                string filename;
                string ext;
                SceneEditorSystem.SplitFullFilename(name, out path, out filename, out ext);
                // If the third value has two or more '/'- or '\'-separated segments, the
                // next-to-last must start with "map" or the file is skipped; a single segment
                // passes straight on.
                string[] names = ext.Split('/', '\\');
                if (names.Length == 0) { return true; }
                else if (names.Length >= 2)
                {
                    if (!names[names.Length - 2].StartsWith("map")) {
                        return true;
                    }
                }

                // The second value must be ".unity", compared ignoring case under the current
                // culture.
                if (filename.Equals(".unity", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The first value must begin with "map" and a digit for the file to count.
                    if (pattern.IsMatch(path)) {
						UnityEngine.Debug.Log("Scene:" + path);
						// The original full path is stored, not the split parts.
						fileList.Add(name);
					}
                }
                return true;
            }
        }
    }
}
