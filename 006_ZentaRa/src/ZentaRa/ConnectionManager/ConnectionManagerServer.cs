/*
 * A single persistent MonoBehaviour that starts network jobs and times them out. Each
 * addConnection overload fills in defaults (a 15-second timeout, scene checking on, the
 * pending-purchase check on) and reaches one private method. That method creates a ConnectionJob,
 * starts it and adds it to the job list. Update, run by Unity each frame, first drops the jobs
 * queued for removal and then advances every remaining job's timeout clock.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using ZentaRa.Client;

using UnityEngine.SceneManagement;

namespace ZentaRa.ConnectionManager
{
	public class ConnectionManagerServer : MonoBehaviour {
		List<ConnectionJob> jobs;
		List<ConnectionJob> jobsToRemove;
		/// <summary>
		/// Set by the first Awake; Manager returns null until then.
		/// </summary>
		static ConnectionManagerServer manager;
		private int currentLevel;
		private float defaultTimeout = 15f;
		private string defaultFunctionName = "DEFAULTS";
		private ConnectionManagerServer() : base()
		{
			jobs = new List<ConnectionJob>();
			jobsToRemove = new List<ConnectionJob>();
		}

		public static ConnectionManagerServer Manager
		{
			get
			{
				return manager;
			}

		}
		public void Awake()
		{
			// The first instance survives scene loads, and any later copy destroys its own
			// GameObject, so only one manager stays.
			if (manager == null)
			{
				manager = this;
				DontDestroyOnLoad(gameObject);
			}
			else if (this != manager)
			{
				Destroy(gameObject);
			}
		}

		void OnLevelWasLoaded(int level)
		{
			
			// This level index is what jobs receive when timing out; it stays 0 until a level load
			// is reported.
			this.currentLevel = level;
		}
		void Update()
		{
			float delta = Time.deltaTime;
			// Queued removals are applied here, outside the loop below, so jobs is never changed
			// while it is enumerated. A job whose abort asks for removal during that loop is
			// dropped at the start of the next frame.
			foreach (ConnectionJob job in jobsToRemove)
			{
				jobs.Remove(job);
			}
			jobsToRemove.Clear();
			foreach (ConnectionJob job in jobs)
			{
				job.checkTimeout(delta, currentLevel);
			}
		}
		public void removeConnection(ConnectionJob job)
		{
			jobsToRemove.Add(job);
		}
		/// <summary>
		/// Only queues every job for removal, so their timeouts stop being checked. The running
		/// code and its later main-thread callbacks are not cancelled.
		/// </summary>
		public void abortAllJobs()
		{
			foreach (ConnectionJob job in jobs)
			{
				jobsToRemove.Add(job);
			}		
		}
		public void addConnection(string functionName, IConnectionCallback callback, executeCode code)
		{
			addConnection(defaultTimeout, functionName, callback, code);
		}
		public void addConnection(float timeout, string functionName, IConnectionCallback callback, executeCode code)
		{
			addConnection(timeout, functionName, true, callback, code, true, null, null);
		}

		public void addConnection(string functionName,  executeCode code, SuccessConnection onSuccess, ErrorConnection onError)
		{
			addConnection(defaultTimeout, functionName, code, onSuccess, onError);
		}
		public void addConnection(string functionName, bool checkScene, executeCode code, SuccessConnection onSuccess, ErrorConnection onError)
		{
			addConnection(defaultTimeout, functionName, code, onSuccess, onError);
		}
		public void addConnection(float timeout, string functionName, executeCode code, SuccessConnection onSuccess, ErrorConnection onError)
		{
			addConnection(timeout, functionName, true, null, code, true, onSuccess, onError);
		}
		/// <summary>
		/// Same as the callback-less overload, but with no scene check and no pending-purchase
		/// check.
		/// </summary>
		public void addConnectionNotCheckScene(string functionName, executeCode code, SuccessConnection onSuccess, ErrorConnection onError)
		{
			addConnection(defaultTimeout, functionName, false, null, code, false, onSuccess, onError);
		}
		/// <summary>
		/// When checkPendingPurchase is set, StoreManager checks pending purchases before each new
		/// job; addPendingPurchaseConnection turns that off. The job is started first and then
		/// added to the list.
		/// </summary>
		private void addConnection(float timeout, string functionName, bool checkScene, IConnectionCallback callback, executeCode code, bool checkPendingPurchase, SuccessConnection onSuccess, ErrorConnection onError)
		{
			if(checkPendingPurchase)
				StoreManager.Manager.checkPendingPurchases();
			
			int currentLevel = SceneManager.GetActiveScene().buildIndex;
			ConnectionJob job = new ConnectionJob();
			if (callback != null)
				job.doJob(timeout, functionName, callback, code, currentLevel);
			else
				job.doJob(timeout, functionName, code, currentLevel, onSuccess, onError, checkScene);
			jobs.Add(job);
		}
		public void addPendingPurchaseConnection(string functionName, IConnectionCallback callback, executeCode code)
		{
			addConnection(defaultTimeout, functionName, true, callback, code, false, null, null);
		}

		/// <summary>
		/// Sleeps delay milliseconds on a worker thread, then runs code on the main thread. Nothing
		/// here tracks it or times it out.
		/// </summary>
		public void execAfterDelay(int delay, executeCode code)
		{
			UnityThreadHelper.TaskDistributor.Dispatch(() =>
			{
				Thread.Sleep(delay);
				UnityThreadHelper.Dispatcher.Dispatch(() =>
				{
					code();
				});
			});
		}

	}
}
