/*
 * Caches Resources assets by name and loads or releases them per scene, using the name lists
 * registered for each scene. Switching scenes computes which names to drop and which to add. It
 * releases the dropped ones, waits for Unity to unload unused assets, then loads the new names one
 * per frame and raises LoadComplete. Coroutines run on a hidden persistent GameObject because this
 * singleton is not a component.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace Welnora.Core
{
    public class ResourceManager
    {

        /// <summary>
        /// Created on first use of the class, and that also spawns the DontDestroyOnLoad host
        /// object.
        /// </summary>
        public static ResourceManager instance = new ResourceManager();

        private Dictionary<string, Object> _resources                       = null;
        private Dictionary<string, List<string>> _resourceNamesPerLevel     = null;
        private MonoBehaviour _monoBehaviour                                = null;
        /// <summary>
        /// Starts as a no-op so Invoke never meets a null delegate.
        /// </summary>
        public event Action LoadComplete                                    = ()=>{ };

        private ResourceManager()
        {
            _resources = new Dictionary<string, Object>();
            _resourceNamesPerLevel = new Dictionary<string, List<string>>();
            CreateGameObject();
        }

        public string CurrentScene { get; private set; }

        void CreateGameObject()
        {
            GameObject gameObject = new GameObject("[ResourceManager]");
            GameObject.DontDestroyOnLoad( gameObject );
            // The added component exists only to host StartCoroutine calls.
            _monoBehaviour = gameObject.AddComponent<MonoScript>();
        }

        public void RegisterResources(string scene, List<string> resourceNames)
        {
            // Each scene can be registered once; registering it again throws.
            if(_resourceNamesPerLevel.ContainsKey(scene))
            {
                throw new UnityException(formatMessage("Resources already registered for scene " + scene));
            }

            _resourceNamesPerLevel[scene] = resourceNames;
        }

        List<string> GetResourceNames(string scene)
        {

            // CurrentScene is null before the first scene load, so the first switch treats the
            // previous set as empty.
            if(scene == null)
            {
                return new List<string>();
            }

            List<string> resourceNames;
            if( _resourceNamesPerLevel.TryGetValue(scene, out resourceNames))
            {
                return resourceNames;
            }
            else
            {
                throw new UnityException(formatMessage("No resources registered for scene " + scene));
            }
        }

        public void Load(string scene)
        {
            // Trace: the current scene lists [x, y] and the target lists [y, z]. That gives
            // toUnload [x] and toLoad [z], and y stays cached without reloading.
            var fromNames = GetResourceNames(CurrentScene);
            var toNames = GetResourceNames(scene);

            var toUnload = fromNames.Except(toNames).ToList();
            var toLoad = toNames.Except(fromNames).ToList();

            // CurrentScene changes at once, before the new assets finish loading.
            CurrentScene = scene;

            // Release only drops cache references. UnloadUnusedAssets then frees whatever is no
            // longer referenced anywhere.
            Release(toUnload);

            AsyncOperation unloadOperation = Resources.UnloadUnusedAssets();

            // Loading the new names waits until the unload operation completes.
            _monoBehaviour.StartCoroutine(SceneChangeCoroutine(unloadOperation, toLoad));
        }

        public void Load(List<string> names)
        {
            _monoBehaviour.StartCoroutine(LoadAsync(names));
        }

        public Object LoadResource(string name)
        {

            // A second request for the same name returns the cached object without calling
            // Resources.Load.
            if(!_resources.ContainsKey(name))
            {
                Object resource = Resources.Load(name);

                if(resource == null)
                {
                    throw new UnityException(formatMessage(name + "' is not present in Resources"));
                }

                _resources[name] = resource;
            }

            return _resources[name];
        }

        IEnumerator LoadAsync(List<string> names)
        {
            foreach (var name in names)
            {
                // Yields a frame before each load, so n names take n frames. An empty list raises
                // LoadComplete at once.
                yield return null;
                LoadResource(name);
            }

            // If LoadResource throws for a missing asset, the coroutine stops and this event is
            // not raised.
            LoadComplete.Invoke();
        }

        IEnumerator SceneChangeCoroutine(AsyncOperation unloadOperation, List<string> toLoad)
        {
            yield return unloadOperation;

            Load(toLoad);
        }

        public void Release(List<string> names)
        {
            names.ForEach(name => {
                ReleaseResource(name);
            });
        }

        public void Release(string scene)
        {
            Release(GetResourceNames(scene));
        }

        /// <summary>
        /// Unknown names are ignored.
        /// </summary>
        public void ReleaseResource(string name)
        {
            Object resource;
            if(_resources.TryGetValue(name, out resource))
            {
                _resources.Remove(name);
            }
        }

        public override string ToString()
        {
            // Counts every loaded Unity object, not only the cached ones.
            var objects = Resources.FindObjectsOfTypeAll<UnityEngine.Object>();
            return formatMessage(string.Format("\n Object Count: {0} \n Resource Count: {1} \n"
                                                    ,objects.Count()
                                                    , _resources.Count()));
        }

        public string formatMessage(string message)
        {
            return "[ResourceManager] " + message;
        }
    }
}
