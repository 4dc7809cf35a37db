// Working replacement of PoolManager (PathologicalGames: PoolManager.Pools, SpawnPool), written for
// the callers in src/. The host creates the named pools and registers their prefabs:
//   var pool = PoolManager.Pools.Create("Cells"); pool.AddPrefab(cellPrefabTransform);
// Spawn reuses a despawned instance of the prefab or instantiates one, places it, activates it and
// broadcasts OnSpawned; Despawn (now or after some game time) broadcasts OnDespawned, deactivates it
// and parents it under the given transform (the pool's group by default).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The pools by name. Pools whose object was destroyed (e.g. by an engine reset) are forgotten.</summary>
    public sealed class SpawnPoolsDict : IEnumerable<SpawnPool>
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        void Prune()
        {
            var gone = new List<string>();
            foreach (var kv in pools) if (kv.Value == null) gone.Add(kv.Key);
            foreach (var k in gone) pools.Remove(k);
        }

        public SpawnPool this[string poolName]
        {
            get
            {
                Prune();
                if (!pools.TryGetValue(poolName, out var pool))
                    throw new KeyNotFoundException("PoolManager: no pool named '" + poolName + "'");
                return pool;
            }
        }

        public bool ContainsKey(string poolName) { Prune(); return pools.ContainsKey(poolName); }
        public bool TryGetValue(string poolName, out SpawnPool pool) { Prune(); return pools.TryGetValue(poolName, out pool); }
        public int Count { get { Prune(); return pools.Count; } }

        /// <summary>For the host: a pool on a new GameObject of that name, kept across scene loads.
        /// Returns the existing pool if one of that name is alive.</summary>
        public SpawnPool Create(string poolName)
        {
            if (TryGetValue(poolName, out var existing)) return existing;
            // The pool object is named exactly poolName and kept across scene loads here; the
            // library's Create names its object poolName plus "Pool" and leaves scene-load
            // survival to the pool's own setting.
            var go = new GameObject(poolName);
            Object.DontDestroyOnLoad(go);
            var pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }

        public bool Destroy(string poolName)
        {
            if (!TryGetValue(poolName, out var pool)) return false;
            pools.Remove(poolName);
            Object.Destroy(pool.gameObject);
            return true;
        }

        public IEnumerator<SpawnPool> GetEnumerator() { Prune(); return new List<SpawnPool>(pools.Values).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        /// <summary>Registered prefabs by name.</summary>
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();
        readonly List<Transform> spawned = new List<Transform>();
        readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();
        readonly Dictionary<Transform, int> spawnCount = new Dictionary<Transform, int>();
        readonly List<(Transform inst, int gen, float left, Transform parent)> timed = new List<(Transform, int, float, Transform)>();
        int made;

        /// <summary>The pool's own transform: despawned instances wait under it.</summary>
        public Transform group => transform;

        /// <summary>For the host: registers a prefab under its name.</summary>
        public void AddPrefab(Transform prefab) => prefabs[prefab.name] = prefab;
        public void AddPrefab(GameObject prefab) => AddPrefab(prefab.transform);

        public bool IsSpawned(Transform instance) => instance != null && spawned.Contains(instance);

        public Transform Spawn(string prefabName) => Spawn(prefabName, null, false, Vector3.zero, Quaternion.identity);
        public Transform Spawn(string prefabName, Transform parent) => Spawn(prefabName, parent, false, Vector3.zero, Quaternion.identity);
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) => Spawn(prefabName, null, true, pos, rot);
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent) => Spawn(prefabName, parent, true, pos, rot);
        public Transform Spawn(Transform prefab) => Spawn(Register(prefab), null, false, Vector3.zero, Quaternion.identity);
        public Transform Spawn(Transform prefab, Transform parent) => Spawn(Register(prefab), parent, false, Vector3.zero, Quaternion.identity);
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) => Spawn(Register(prefab), null, true, pos, rot);
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent) => Spawn(Register(prefab), parent, true, pos, rot);

        string Register(Transform prefab)
        {
            if (!prefabs.ContainsKey(prefab.name)) AddPrefab(prefab);
            return prefab.name;
        }

        Transform Spawn(string prefabName, Transform parent, bool placed, Vector3 pos, Quaternion rot)
        {
            if (!prefabs.TryGetValue(prefabName, out var prefab) || prefab == null)
                throw new KeyNotFoundException("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'");
            if (!despawned.TryGetValue(prefabName, out var free)) despawned[prefabName] = free = new List<Transform>();
            free.RemoveAll(x => x == null);

            Transform inst;
            if (free.Count > 0)
            {
                inst = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            else
            {
                inst = Object.Instantiate(prefab);
                inst.name = prefabName + (++made).ToString("000");
                prefabOf[inst] = prefabName;
            }
            spawnCount[inst] = spawnCount.TryGetValue(inst, out var n) ? n + 1 : 1;
            spawned.Add(inst);

            inst.SetParent(parent != null ? parent : group, false);
            if (placed) { inst.position = pos; inst.rotation = rot; }
            else { inst.localPosition = prefab.localPosition; inst.localRotation = prefab.localRotation; }
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance) => Despawn(instance, group);

        public void Despawn(Transform instance, Transform parent)
        {
            if (instance == null) return;
            if (!spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " is not spawned here; not despawned");
                return;
            }
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : group, false);
            despawned[prefabOf[instance]].Add(instance);
        }

        /// <summary>Despawns after the given seconds of game time, unless despawned (and maybe respawned) before.</summary>
        public void Despawn(Transform instance, float seconds) => Despawn(instance, seconds, group);

        public void Despawn(Transform instance, float seconds, Transform parent)
        {
            if (instance == null || !spawned.Contains(instance)) return;
            if (seconds <= 0f) { Despawn(instance, parent); return; }
            timed.Add((instance, spawnCount[instance], seconds, parent));
        }

        public void DespawnAll() => DespawnAll(group);

        public void DespawnAll(Transform parent)
        {
            foreach (var inst in spawned.ToArray())
                if (inst != null) Despawn(inst, parent);
            spawned.RemoveAll(x => x == null);
        }

        void Update()
        {
            if (timed.Count == 0) return;
            float dt = Time.deltaTime;
            var due = new List<(Transform inst, int gen, float left, Transform parent)>();
            for (int i = timed.Count - 1; i >= 0; i--)
            {
                var e = timed[i];
                e.left -= dt;
                if (e.left <= 0f) { due.Add(e); timed.RemoveAt(i); }
                else timed[i] = e;
            }
            for (int i = due.Count - 1; i >= 0; i--)
            {
                var e = due[i];
                if (e.inst != null && spawned.Contains(e.inst) && spawnCount[e.inst] == e.gen) Despawn(e.inst, e.parent);
            }
        }
    }
}
