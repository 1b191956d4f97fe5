using UnityEngine;
using System.IO;

namespace Sick {
    /// <summary>
    /// Keeps data as JSON, one file per key under persistentDataPath.
    /// </summary>
    public class FileController : MonoBehaviour {

        public void save<T>(T data, string key) {
            File.WriteAllText(_getPath(key), LitJson.JsonMapper.ToJson(data));
        }

        /// <summary>
        /// A key never saved gives default(T), null for a class.
        /// </summary>
        public T load<T>(string key) {
            string path = _getPath(key);
            if (!File.Exists(path)) {
                return default(T);
            }
            return LitJson.JsonMapper.ToObject<T>(File.ReadAllText(path));
        }

        private string _getPath(string key) {
            return Path.Combine(Application.persistentDataPath, key + ".json");
        }
    }
}
