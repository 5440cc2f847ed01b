/*
 * Caches server results so callers get a stored value until it goes stale, and only one load runs
 * at a time. ObjectCache holds one value that a minute timer or a forceRefresh flag marks stale.
 * GetObject starts a load through ConnectionManagerServer and queues callers that arrive during
 * it, answering them when it ends. GetStoredObject returns the current value at once, while
 * GetObjectSynchronous loads or waits on the calling thread. ObjectCacheList keeps one value per
 * id, loads missing ones through the manager and never refreshes an entry it already holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZentaRa.ConnectionManager
{
    /// <summary>
    /// A caller waiting on a load in progress, together with the scene index it asked from.
    /// </summary>
    internal class CallToMake<T> where T : class
    {
        public string callName;
        public Action<T> onSuccessCall;
        public int sceneCalled;
        public ErrorConnection onErrorCall;

        public CallToMake(int scene, Action<T> onSuccess, ErrorConnection onError, string _callName = "")
        {
            onSuccessCall = onSuccess;
            sceneCalled = scene;
            onErrorCall = onError;
            callName = _callName;
        }
    }

    public class ObjectCache<T> where T : class
    {
        private const string tracePrefix = "<b><color=#FF9900FF>[OBJECT CACHE]</color></b> - ";

        private T obj;
        private DateRefresh refreshTimer;
        private Func<T> asyncFunc;

        /// <summary>
        /// Starts true, so the first read always loads.
        /// </summary>
        public bool forceRefresh { get; set; }

        /// <summary>
        /// True while a load is running; it keeps a second load from starting.
        /// </summary>
        private bool updating;

        private List<CallToMake<T>> callsQueue;

        /// <summary>
        /// refreshTime is in minutes. preLoad supplies a value to return before the first load
        /// finishes.
        /// </summary>
        public ObjectCache(int refreshTime, Func<T> serverFunc, T preLoad = null)
        {
            asyncFunc = serverFunc;
            refreshTimer = new DateRefresh(refreshTime);
            forceRefresh = true;
            updating = false;
            obj = preLoad;
            callsQueue = new List<CallToMake<T>>();
        }

        /// <summary>
        /// Polls every 100 ms for up to 1000 polls, about 100 seconds. On the last poll it clears
        /// updating, asks for a refresh and throws.
        /// </summary>
        private void waitForFinishUpdate()
        {
            int cont = 0;
            while (updating && cont < 1000)
            {
                Thread.Sleep(100);
                cont++;
                if (cont == 1000)
                {
                    updating = false;
                    forceRefresh = true;
                    Debug.LogError("Error in Object Cache GetObjectServer, the thread was waiting for the object but it never got it");
                    throw new Exception("Error in Object Cache GetObjectServer, the thread was waiting for the object but it never got it");
                }
            }
        }

        /// <summary>
        /// The staleness clock restarts when a load begins, not when it ends.
        /// </summary>
        private void startUpdating()
        {
            updating = true;
            forceRefresh = false;
            refreshTimer.resetTimer();
        }

        /// <summary>
        /// Never waits: it may start a background load, but it returns the value held now, which
        /// can be null or old.
        /// </summary>
        public T GetStoredObject()
        {
            if (!updating)
            {
                if ((forceRefresh || refreshTimer.isTimeToRefresh()))
                {
                    forceRefresh = false;
                    refreshTimer.resetTimer();
                    ConnectionManagerServer.Manager.addConnection("get stored object",
                        () => { obj = asyncFunc(); },
                        () => { updating = false; },
                        (e) => { updating = false; forceRefresh = true; });
                }
            }
            return obj;
        }

        /// <summary>
        /// Runs the loader on the calling thread, or waits for a load already running. A failed
        /// load is swallowed: the old value is returned and forceRefresh is set, so the next read
        /// retries.
        /// </summary>
        public T GetObjectSynchronous()
        {
            if (updating)
            {
                waitForFinishUpdate();
            }
            else if (forceRefresh || refreshTimer.isTimeToRefresh())
            {
                startUpdating();
                try
                {
                    obj = asyncFunc();
                    updating = false;
                }
                catch
                {
                    forceRefresh = true;
                    updating = false;
                }
                updating = false;
            }
            return obj;
        }


        public void GetObject(Action<T> onSuccess, ErrorConnection onError, string _actionName = "")
        {
            int currentScene = SceneManager.GetActiveScene().buildIndex;
            // A caller that arrives during a load waits in callsQueue. Once three are queued,
            // updating is cleared so later callers stop queuing.
            if (updating)
            {
                CallToMake<T> ctm = new CallToMake<T>(currentScene, onSuccess, onError, _actionName);
                callsQueue.Add(ctm);
                if (callsQueue.Count >= 3)
                {
                    Debug.Log("Something was wrong in callQueue");
                    updating = false;
                }
            }
            else if (forceRefresh || refreshTimer.isTimeToRefresh())
            {
                startUpdating();
                ConnectionManagerServer.Manager.addConnectionNotCheckScene(_actionName,
                    () => { obj = asyncFunc(); updating = false; },
                    () =>
                   {
                       updating = false;
                       int currentSceneSuccess = SceneManager.GetActiveScene().buildIndex;
                       // The caller is answered only if it is still in the scene it asked from.
                       // Queued callers are filtered the same way in CheckCallsQueue.
                       if (currentSceneSuccess == currentScene)
                           onSuccess(obj);

                       CheckCallsQueue(currentSceneSuccess);
                   },
                     (e) =>
                     {
                         updating = false;
                         forceRefresh = true;
                         // An interruption answers no one and keeps the queue. Any other error
                         // goes to the caller and to each queued caller still in its scene, and
                         // then the queue is cleared.
                         if (!typeof(ThreadInterruptedException).IsAssignableFrom(e.GetType()))
                         {
                             int currentSceneError = SceneManager.GetActiveScene().buildIndex;
                             if (currentSceneError == currentScene)
                                 onError(e);

                             foreach (var c in callsQueue)
                             {
                                 if (currentSceneError == c.sceneCalled)
                                     c.onErrorCall(e);
                             }
                             callsQueue.Clear();
                         }
                     });
            }
            else
            {
                // The value is fresh, so the caller is answered at once on its own thread.
                onSuccess(obj);
            }
        }

        /// <summary>
        /// Answers queued callers from the given scene with the new value and drops the rest.
        /// </summary>
        private void CheckCallsQueue(int _sceneIndex)
        {
            foreach (var c in callsQueue)
            {
                if (_sceneIndex == c.sceneCalled)
                    c.onSuccessCall(obj);
            }
            callsQueue.Clear();
        }

        private string GetCacheName()
        {
            string objName = typeof(T).ToString();
            if (objName.Contains("Notification"))
                return "<b><color=#FF9900FF>[Notification ObjCache]</color></b> ";
            if (objName.Contains("Deal"))
                return "<b><color=#FF9900FF>[Deal ObjCache]</color></b>";
            if (objName.Contains("LeagueRank"))
                return "<b><color=#FF9900FF>[LeagueRank ObjCache]</color></b>";
            if (objName.Contains("BlitzRank"))
                return "<b><color=#FF9900FF>[BlitzRank ObjCache]</color></b>";
            if (objName.Contains("HistoricScore"))
                return "<b><color=#FF9900FF>[BlitzRank ObjCache]</color></b>";

            Debug.Log("unknown type is [" + objName + "]");
            return "<b><color=#FF9900FF>[??? ObjCache]</color></b> ";
        }
    }

    /// <summary>
    /// Entries never expire, so an id that is already stored is answered without a server call.
    /// </summary>
    public class ObjectCacheList<idType, T> where T : class
    {
        Dictionary<idType, T> list;
        Stack<idType> order;
        private int maxSize;
        private Func<idType, T> serverFunc;

        public ObjectCacheList(int maxSize, Func<idType, T> serverFunc)
        {
            this.maxSize = maxSize;
            this.serverFunc = serverFunc;
            list = new Dictionary<idType, T>();
            order = new Stack<idType>();
        }

        public void getObject(idType id, Action<T> onSuccess, ErrorConnection onError)
        {
            if (list.ContainsKey(id))
            {
                T obj = list[id];
                onSuccess(obj);
            }
            else
            {
                int currentScene = SceneManager.GetActiveScene().buildIndex;

                // The worker fills this local. It is stored only if the job succeeds while the
                // active scene still matches the one it started in.
                T obj = null;
                ConnectionManagerServer.Manager.addConnection("get object",
                    () => { obj = serverFunc(id); },
                    () =>
                    {
                        // A null result counts as an error and is not stored.
                        if (obj != null)
                        {
                            list.Add(id, obj);
                            order.Push(id);
                            if (list.Count > this.maxSize)
                            {
                                idType idToRemove = order.Pop();
                                list.Remove(idToRemove);
                            }
                            onSuccess(obj);
                        }
                        else
                            onError(new Exception("Error in ObjectCacheList getting the object from the server returned null"));
                    },
                    (e) =>
                    {
                        Debug.LogError("Error getting the new object in ObjectCacheList from server: " + e);
                        onError(e);
                    });
            }

        }
    }
}
