/*
 * Keeps registered data objects in memory, each keyed by an id, and mirrors each one to a binary
 * file named after that id in the persistent data folder. LoadProfile builds the type-to-id and
 * id-to-object maps, and SetupPersistables registers each type, loading its file or creating a
 * default instance. Callers then fetch, save or reset an object by its type. Changes reach disk
 * only through SavePersistable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Welnora.Core.Persistance;

namespace Welnora.Core.Profile
{
    public class UserProfile
    {
        Dictionary<string, object> _persistables;
        Dictionary<System.Type, string> _typeToPersistanceId;

        public UserProfile()
        {
        }

        /// <summary>
        /// Must run before any Get, Save or Reset call, because those index these dictionaries.
        /// Calling it again discards the in-memory objects and reloads them from disk.
        /// </summary>
        public void LoadProfile()
        {
            _persistables = new Dictionary<string, object>();
            _typeToPersistanceId = new Dictionary<System.Type, string>();

            SetupPersistables();
        }

        /// <summary>
        /// Overrides may add more types. Each type and each id may be registered only once, because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        protected virtual void SetupPersistables()
        {
            AddPersistable<InventoryData>(InventoryData.persistanceId);
            AddPersistable<CommonStatesData>(CommonStatesData.persistanceId);
        }

        protected void AddPersistable<T>(string persistanceId) where T : class, new()
        {
            var type = typeof(T);
            _typeToPersistanceId.Add(type, persistanceId);
            // Load yields null when the file is absent or cannot be read or cast, so the ?? falls
            // back to a fresh default instance.
            _persistables.Add(persistanceId, Load<T>(persistanceId) ?? new T());
            
        }

        /// <summary>
        /// Throws KeyNotFoundException for a type that was never registered. The as-cast yields
        /// null if the stored object is of another type.
        /// </summary>
        public T GetPersitable<T>() where T : class
        {
            var id = _typeToPersistanceId[typeof(T)];
            return _persistables[id] as T;
        }

        public void SavePersistable<T>() where T : class
        {
            var id = _typeToPersistanceId[typeof(T)];
            Save(GetPersitable<T>(), id);
        }

        /// <summary>
        /// Deletes the file first, then swaps in a fresh instance. The reset object reaches disk
        /// only on the next SavePersistable.
        /// </summary>
        public void ResetPersistable<T>() where T : class, new()
        {
            var id = _typeToPersistanceId[typeof(T)];
            Delete(id);
            _persistables[id] = new T();
        }

        private void Save(object data, string fileName)
        {
            // For id "x", the path is persistentDataPath + "/x.dat".
            string fullPath = Application.persistentDataPath + "/" + fileName + ".dat";
            
            FileStream file =
                File.Exists(fullPath) ? File.Open(fullPath, FileMode.Open) : File.Create(fullPath);
            BinaryFormatter formatter = new BinaryFormatter();
            
            formatter.Serialize(file, data);
            file.Close();
        }

        private T Load<T>(string fileName)
        {
            T data = default(T);
            string fullPath = Application.persistentDataPath + "/" + fileName + ".dat";

            if (File.Exists(fullPath))
            {
                FileStream file = null;
                try
                {
                    file = File.Open(fullPath, FileMode.Open);
                    BinaryFormatter formatter = new BinaryFormatter();
                    // A deserialization error or a failed cast lands in the catch block. The
                    // method then returns default(T) and logs only the stack trace.
                    data = (T)formatter.Deserialize(file);
                    file.Close();
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("Error when trying to load " + fileName + " Exception " + ex.StackTrace);
                    if (file != null)
                    {
                        file.Close();
                    }
                    
                }
            }

            return data;
        }

        private void Delete(string fileName)
        {
            string fullPath = Application.persistentDataPath + "/" + fileName + ".dat";
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
        }
    }
}
