/*
 * Saves, loads and deletes serialized files at rootPath/folder/fileName. rootPath defaults to the
 * app's persistent data path when null or empty, and folder defaults to "Data". Save and Load
 * reach the same file only when given the same three arguments. Load must also be given the same
 * DataFormat that Save used.
 */
using Sirenix.Serialization;
using System.IO;
using UnityEngine;

namespace MS.Serialization
{
    public class OdinSerializer
    {
        public static void Save(object data, DataFormat dataFormat, string fileName, string rootPath = null, string folder = "Data")
        {
            if (string.IsNullOrEmpty(rootPath))
                rootPath = Application.persistentDataPath;

            string path = Path.Combine(rootPath, folder, fileName);

            // Creates the whole folder chain on the first save; File.WriteAllBytes then replaces
            // any existing file.
            if (!Directory.Exists(Path.GetDirectoryName(path)))
                Directory.CreateDirectory(Path.GetDirectoryName(path));

            byte[] bytes = SerializationUtility.SerializeValue(data, dataFormat);
            File.WriteAllBytes(path, bytes);

            Debug.Log("File saved at " + path);
        }

        public static T Load<T>(DataFormat dataFormat, string fileName, string rootPath = null, string folder = "Data")
        {
            if (string.IsNullOrEmpty(rootPath))
                rootPath = Application.persistentDataPath;

            var path = Path.Combine(rootPath, folder, fileName);

            // A missing folder and a missing file both return default(T), which is null for
            // classes and zeroed for structs, so a missing save reads as default instead of
            // throwing.
            if (Directory.Exists(Path.GetDirectoryName(path)))
            {
                if (File.Exists(path))
                {
                    Debug.Log("Loaded file at " + path);

                    byte[] bytes = File.ReadAllBytes(path);

                    return SerializationUtility.DeserializeValue<T>(bytes, dataFormat);
                }
            }
            else
            {
                Debug.Log("Directory " + path + " does not exist!");
                return default;
            }


            Debug.Log("No file found at " + path);

            return default;
        }

        /// <summary>
        /// Leaves the folder in place even when it ends up empty.
        /// </summary>
        public static void DeleteSaveFile(string fileName, string rootPath = null, string folder = "Data")
        {
            if (string.IsNullOrEmpty(rootPath))
                rootPath = Application.persistentDataPath;

            var path = Path.Combine(rootPath, folder, fileName);

            if (File.Exists(path))
            {
                File.Delete(path);
                Debug.Log("File deleted at " + path);
            }
            else
            {
                Debug.Log("No file found to delete at " + path);
            }
        }

        public static void DeleteDirectory(string rootPath = null, string folder = "Data")
        {
            if (string.IsNullOrEmpty(rootPath))
                rootPath = Application.persistentDataPath;

            var path = Path.Combine(rootPath, folder);

            if (Directory.Exists(path))
            {
                // Deletes recursively, removing the folder and every file saved in it.
                Directory.Delete(path, true);
                Debug.Log("Directory deleted at " + path);
            }
            else
            {
                Debug.Log("No directory found to delete at " + path);
            }
        }
    }
}
