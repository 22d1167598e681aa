/*
 * Gives static path helpers with lazily cached results. GetGameRootPath drops the last part of the
 * engine data path, and GetPersistentPath takes the engine's persistent path, or a
 * LocalApplicationData folder with COMPANY_NAME and PRODUCT_NAME, then passes it through
 * MakePersistentPath to move an AppData\LocalLow path under AppData\Local. Split turns a path into
 * parts from root to leaf, and Combine joins parts back; GetRelativePath uses both.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Zallelia.Pritevex.Util
{
    public static class PlatformPath
    {
        #region variables

        private const string COMPANY_NAME = "Example Studio";
        private const string PRODUCT_NAME = "Skyhill";

        private static string dataPath;
        private static string rootPath;
        private static string persistentDataPath = null;

        #endregion variables

        #region functions

        /// <summary>
        /// Read once and cached in dataPath.
        /// </summary>
        public static string GetGameDataPath()
        {
            if (null == dataPath)
            {
                dataPath = Application.dataPath;
            }
            return dataPath;
        }

        /// <summary>
        /// Drops the last part of the data path, so ".../Game/Game_Data" gives ".../Game".
        /// </summary>
        public static string GetGameRootPath()
        {
            if (null == rootPath)
            {
                List<string> l = Split(Application.dataPath);
                l.RemoveAt(l.Count - 1);
                rootPath = Combine(l);
            }
            return rootPath;
        }

        public static string GetPersistentPath()
        {
            // Uses IsNullOrEmpty, so an empty result is worked out again on each call.
            if (string.IsNullOrEmpty(persistentDataPath) == false) return persistentDataPath;

            string persistentPath = Application.persistentDataPath;
            if (persistentPath.Length == 0)
            {
                persistentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                if (persistentPath.Length != 0)
                {
                    persistentPath = PlatformPath.Combine(persistentPath, COMPANY_NAME, PRODUCT_NAME);
                }
                else
                {
                    Debug.LogError("Unable to find local application data path");
                }
            }

            persistentPath = MakePersistentPath(persistentPath, "AppData", "Local", "LocalLow");
            persistentDataPath = persistentPath;
            return persistentDataPath;
        }

        /// <summary>
        /// A path naming an existing file puts the file name last; any other path is walked as a
        /// directory.
        /// </summary>
        public static List<string> Split(string path)
        {
            List<string> dirList = new List<string>();

            if (File.Exists(path))
            {
                // Insert file name first.
                dirList.Insert(0, Path.GetFileName(path));
                path = Path.GetDirectoryName(path);
            }

            // Iterate completely over dir list.
            for (DirectoryInfo dirInfo = new DirectoryInfo(path); dirInfo != null; dirInfo = dirInfo.Parent)
            {
                // Inserting at 0 while climbing to each parent puts the root first.
                dirList.Insert(0, dirInfo.Name);
            }

            return dirList;
        }

        /// <summary>
        /// No parts give an empty string; Path.Combine lets a later rooted part replace the parts
        /// before it.
        /// </summary>
        public static string Combine(params string[] pathParts)
        {
            string ret = string.Empty;

            if (pathParts.Length > 0)
            {
                ret = pathParts[0];
                for (int i = 1; i < pathParts.Length; ++i)
                {
                    ret = Path.Combine(ret, pathParts[i]);
                }
            }
            return ret;
        }

        /// <summary>
        /// Same joining for any sequence; an empty sequence gives an empty string.
        /// </summary>
        public static string Combine(IEnumerable<string> pathParts)
        {
            IEnumerator<string> partIterator = pathParts.GetEnumerator();
            if (partIterator.MoveNext() == false)
            {
                return string.Empty;
            }

            string ret = partIterator.Current;
            while (partIterator.MoveNext())
            {
                ret = Path.Combine(ret, partIterator.Current);
            }
            return ret;
        }

        /// <summary>
        /// Strips the shared leading parts and then adds one ".." for each part left in relativeTo:
        /// "/a/b/c" relative to "/a/d" leaves [b, c] and [d], giving "../b/c".
        /// </summary>
        public static string GetRelativePath(string path, string relativeTo)
        {
            List<string> partsOfPath = PlatformPath.Split(path);
            List<string> partsOfRelativeTo = PlatformPath.Split(relativeTo);

            if (partsOfPath.Count < 1 || partsOfRelativeTo.Count < 1)
            {
                return string.Empty;
            }

            while (partsOfPath[0] == partsOfRelativeTo[0])
            {
                partsOfPath.RemoveAt(0);
                partsOfRelativeTo.RemoveAt(0);
                // Stops once either list is empty, so the index-0 comparison never reads an empty
                // list.
                if (partsOfPath.Count < 1 || partsOfRelativeTo.Count < 1)
                {
                    break;
                }
            }

            while (partsOfRelativeTo.Count > 0)
            {
                partsOfPath.Insert(0, "..");
                partsOfRelativeTo.RemoveAt(0);
            }

            return PlatformPath.Combine(partsOfPath.ToArray());
        }

        private static string MakePersistentPath(string enginePath, string basePathPart, string newPathPart, params string[] oldPathParts)
        {
            List<string> localApplicationDataPath = new List<string>();
            for (DirectoryInfo dirInfo = new DirectoryInfo(enginePath); dirInfo != null; dirInfo = dirInfo.Parent)
            {
                localApplicationDataPath.Insert(0, dirInfo.Name);
            }

            // Starts at the next-to-last part so that basePathIndex + 1 is always a valid index.
            int basePathIndex = localApplicationDataPath.Count - 2;

            for (; basePathIndex >= 0; --basePathIndex)
            {
                // Looks from the leaf toward the root for basePathPart directly followed by one of
                // oldPathParts.
                if (localApplicationDataPath[basePathIndex].Equals(basePathPart) &&
                    Array.IndexOf(oldPathParts, localApplicationDataPath[basePathIndex + 1]) > -1)
                    break;
            }

            if (basePathIndex < 0)
            {
                Debug.Log("Parts not found");
                return enginePath;
            }

            // Keeps the parts up to and including basePathPart, then appends newPathPart,
            // COMPANY_NAME and PRODUCT_NAME.
            localApplicationDataPath.RemoveRange(basePathIndex + 1, localApplicationDataPath.Count - (basePathIndex + 1));

            string newAppDataPath = Combine(localApplicationDataPath.ToArray());
            newAppDataPath = Combine(newAppDataPath, newPathPart, COMPANY_NAME, PRODUCT_NAME);

            return newAppDataPath;
        }

        #endregion functions
    }
}
