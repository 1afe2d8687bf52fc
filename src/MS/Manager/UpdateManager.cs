/*
 * Persistent singleton that drives ManagedUpdateBehaviour components from three lists, one per
 * Unity loop callback; the behaviours add and remove themselves. On each tick, a behaviour with
 * cull set that is farther from the main camera than its cullDistance gets Culled instead of its
 * update. Update and LateUpdate gate each behaviour on its own timer, while FixedUpdate calls
 * every unculled entry. Delayed calls and activations run as coroutines here, and all of them stop
 * when a scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MS.Manager
{
    [HelpURL("")]
    public class UpdateManager : Singleton<UpdateManager>
    {
        /// <summary>
        /// Public so that ManagedUpdateBehaviour can register itself; entries are called in
        /// insertion order.
        /// </summary>
        public List<ManagedUpdateBehaviour> managedUpdateBehaviours_Update = new List<ManagedUpdateBehaviour>();
        public List<ManagedUpdateBehaviour> managedUpdateBehaviours_LateUpdate = new List<ManagedUpdateBehaviour>();
        public List<ManagedUpdateBehaviour> managedUpdateBehaviours_FixedUpdate = new List<ManagedUpdateBehaviour>();

        private Camera _mainCamera;
        /// <summary>
        /// Caches Camera.main and looks it up again whenever the cache is missing or destroyed. The
        /// property is read only for behaviours that have cull set.
        /// </summary>
        private Camera Camera { 
            get {
                if (_mainCamera == null)
                    _mainCamera = Camera.main;

                return _mainCamera;
            }
            set => _mainCamera = value; 
        }

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);

            SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        }

        private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Cancels every coroutine running on this manager, including DelayMethodCall,
            // DelayObjectActivation and webhook sends, so none of them fires after a scene load.
            StopAllCoroutines();
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
        }

        private void Update()
        {
            for (int i = 0; i < managedUpdateBehaviours_Update.Count; i++)
            {
                // A culled entry's timer does not advance, so it resumes from the same value once
                // it is back in range.
                if (managedUpdateBehaviours_Update[i].cull && Vector3.Distance(Camera.transform.position, managedUpdateBehaviours_Update[i].transform.position) > managedUpdateBehaviours_Update[i].cullDistance)
                {
                    managedUpdateBehaviours_Update[i].Culled();
                    continue;
                }

                // The timer counts up to updateTime, and the base ManagedUpdate resets it to 0.
                // With updateTime 0.5 at 60 fps, the entry fires on every 30th frame; with 0 it
                // fires every frame.
                if (managedUpdateBehaviours_Update[i].timeElapsedSinceLastUpdate < managedUpdateBehaviours_Update[i].updateTime)
                {
                    managedUpdateBehaviours_Update[i].timeElapsedSinceLastUpdate += Time.deltaTime;
                }

                if (managedUpdateBehaviours_Update[i].timeElapsedSinceLastUpdate >= managedUpdateBehaviours_Update[i].updateTime)
                {
                    var behaviour = managedUpdateBehaviours_Update[i];
                    managedUpdateBehaviours_Update[i].ManagedUpdate();

                    // A behaviour that left the list during its update shifted the rest down: the
                    // next one now sits at i, so step back to not skip it.
                    if (i >= managedUpdateBehaviours_Update.Count || managedUpdateBehaviours_Update[i] != behaviour)
                        i--;
                }
            }
        }

        private void FixedUpdate()
        {
            // There is no timer here: every unculled entry runs on each physics step.
            for (int i = 0; i < managedUpdateBehaviours_FixedUpdate.Count; i++)
            {
                if (managedUpdateBehaviours_FixedUpdate[i].cull && Vector3.Distance(Camera.transform.position, managedUpdateBehaviours_FixedUpdate[i].transform.position) > managedUpdateBehaviours_FixedUpdate[i].cullDistance)
                {
                    managedUpdateBehaviours_FixedUpdate[i].Culled();
                    continue;
                }

                managedUpdateBehaviours_FixedUpdate[i].ManagedFixedUpdate();
            }
        }

        private void LateUpdate()
        {
            for (int i = 0; i < managedUpdateBehaviours_LateUpdate.Count; i++)
            {
                if (managedUpdateBehaviours_LateUpdate[i].cull && Vector3.Distance(Camera.transform.position, managedUpdateBehaviours_LateUpdate[i].transform.position) > managedUpdateBehaviours_LateUpdate[i].cullDistance)
                {
                    managedUpdateBehaviours_LateUpdate[i].Culled();
                    continue;
                }

                // Uses the same timer scheme as Update, driven by lateUpdateTime and reset by the
                // base ManagedLateUpdate.
                if (managedUpdateBehaviours_LateUpdate[i].timeElapsedSinceLastLateUpdate < managedUpdateBehaviours_LateUpdate[i].lateUpdateTime)
                {
                    managedUpdateBehaviours_LateUpdate[i].timeElapsedSinceLastLateUpdate += Time.deltaTime;
                }

                if (managedUpdateBehaviours_LateUpdate[i].timeElapsedSinceLastLateUpdate >= managedUpdateBehaviours_LateUpdate[i].lateUpdateTime)
                {
                    managedUpdateBehaviours_LateUpdate[i].ManagedLateUpdate();
                }
            }
        }

        /// <summary>
        /// Waits delay seconds of scaled time, or of real time when realtime is set, so a time
        /// scale of 0 does not hold a realtime call back.
        /// </summary>
        public void DelayMethodCall(float delay, System.Action method, bool realtime = false)
        {
            StartCoroutine(DelayMethodRoutine(delay, method, realtime));
        }

        private IEnumerator DelayMethodRoutine(float delay, System.Action method, bool realtime)
        {
            if (realtime)
                yield return new WaitForSecondsRealtime(delay);
            else
                yield return new WaitForSeconds(delay);

            method();
        }

        /// <summary>
        /// Always waits in real time, so the object is still set while the time scale is 0.
        /// </summary>
        public void DelayObjectActivation(GameObject objectToSet, bool activationState, float delay)
        { 
            StartCoroutine(DelayObjectActivationRoutine(objectToSet, activationState, delay)); 
        }

        private IEnumerator DelayObjectActivationRoutine(GameObject objectToSet, bool activationState, float delay)
        {
            yield return new WaitForSecondsRealtime(delay);

            objectToSet.SetActive(activationState);
        }
    }
}
