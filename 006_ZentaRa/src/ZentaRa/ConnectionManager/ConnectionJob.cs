/*
 * Runs one blocking piece of code on a worker thread and delivers its outcome on Unity's main
 * thread, either to an IConnectionCallback (which also shows and hides a loading indicator) or to
 * success and error delegates. The job records the scene index it started in; when scene checking
 * is on, it withholds delivery if the active scene has changed. ConnectionManagerServer calls
 * checkTimeout every frame. Whichever of completion, failure or timeout comes first sets finished,
 * and the later ones then do nothing. Those three endings go through finishExecution, which hands
 * the job back to the manager for removal.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;



namespace ZentaRa.ConnectionManager
{
	public class ConnectionJob
	{
		private const string tracePrefix = "<b><color=#D5FF40FF>[CONNECTION JOB]</color></b> - ";

		/// <summary>
		/// Taken by the worker for the whole call.
		/// </summary>
		private object doingJob = new object();
		// Set on the main thread by whichever of success, error or abort ends the job first.
		private bool finished;
		/// <summary>
		/// Build index of the active scene when the job was started, compared again at delivery
		/// time.
		/// </summary>
		private int levelLoaded;
		/// <summary>
		/// Seconds accumulated from frame deltas, compared against timeoutTime, which is also in
		/// seconds.
		/// </summary>
		private float elapseTime;
		private float timeoutTime;
		private IConnectionCallback callback;
		public string functionName;
		private bool _checkScene = true;
		private SuccessConnection onSuccess;
		private ErrorConnection onError;
		public ConnectionJob()
		{
		}

		public void doJob(float timeout, string functionName, IConnectionCallback callbackClass, executeCode code, int currentLevel)
		{
			// Jobs that use a callback object always check the scene.
			doJob(timeout, functionName, code, currentLevel, true, callbackClass, null, null);
		}
		public void doJob(float timeout, string functionName, executeCode code, int currentLevel, SuccessConnection onSuccess, ErrorConnection onError, bool checkScene)
		{
			doJob(timeout, functionName, code, currentLevel, checkScene, null, onSuccess, onError);
		}

		private void doJob(float timeout, string functionName, executeCode code, int currentLevel, bool checkScene, IConnectionCallback callbackClass, SuccessConnection onSuccess, ErrorConnection onError)
		{
			// Every setting is stored before the dispatch because the worker and main-thread
			// closures read these fields.
			this.elapseTime = 0f;
			this.finished = false;
			this.timeoutTime = timeout;
			this.functionName = functionName;
			this.callback = callbackClass;
			if (this.callback!=null)
				this.callback.showLoading(functionName);
			this.levelLoaded = currentLevel;
			this.onSuccess = onSuccess;
			this.onError = onError;
			this._checkScene = checkScene;
			Debug.Log("[ConnectionJob] Se va a ejecutar el siguiente trabajo: " + functionName + " con un timeout de " + timeout);
			//thread de abajo
			UnityThreadHelper.TaskDistributor.Dispatch(() =>
			{
				lock (doingJob)
				{
					//thread del servidor
					try
					{
						code();
						//thread de unity (main thread)
						UnityThreadHelper.Dispatcher.Dispatch(() =>
						{
							// A timeout may already have ended the job, and in that case the late
							// result is ignored.
							if (finished)
								return;
							finished = true;
							// The scene is read again at delivery. On a mismatch, success is not
							// reported, but finishExecution still runs and removes the job.
							currentLevel = SceneManager.GetActiveScene().buildIndex;
							Debug.Log("[ConnectionJob] Seccion critica");
							if (!_checkScene || currentLevel == this.levelLoaded)
							{
								Debug.Log("[ConnectionJob] Ejecutable");
								if (this.callback != null)
									this.callback.onConnectionSuccess(functionName);
								else
									this.onSuccess();
							}
							else
							{
								Debug.LogError("mal sitio");
								Debug.LogError("checkScene: " + _checkScene);
							}
							finishExecution();
						});
					}
					catch (ThreadInterruptedException te)
					{
						Debug.LogError("LOG THREAD INTERRUPED " + functionName);
						// An interruption is reported straight from the worker thread, and only
						// when scene checking is off. finished is not set on this path.
						if (!_checkScene)
							onError(te);
					}
					catch (Exception e)
					{
						UnityThreadHelper.Dispatcher.Dispatch(() =>
						{
							if (finished)
								return;
							finished = true;
							currentLevel = SceneManager.GetActiveScene().buildIndex;
							if (!_checkScene || currentLevel == this.levelLoaded)
							{
								if (this.callback != null)
									this.callback.onConnectionError(functionName, e);
								else
									this.onError(e);

								// The error is also sent to GameAnalytics, but only when it was
								// delivered.
								GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GA_Error.GAErrorSeverity.GAErrorSeverityError, e.ToString());
							}
							finishExecution();
						});
					}
				}
			});
		}

		/// <summary>
		/// Example: with a 15-second timeout at 60 frames per second, the job aborts after about
		/// 900 frames.
		/// </summary>
		public void checkTimeout(float deltaTime, int currentLevel)
		{
			this.elapseTime += deltaTime;
			if (this.elapseTime > this.timeoutTime)
			{
				abortJob(currentLevel);
			}
		}

		public void closeJob()
		{
			Debug.Log("[ConnectionJob] Fuera de la seccion critica");
			Debug.Log("[ConnectionJob] Se termino");
			this.elapseTime = 0f;
			ConnectionManagerServer.Manager.removeConnection(this);
		}

		/// <summary>
		/// Marking the job finished makes any later worker result get discarded. The error is
		/// posted only if the level passed in by the manager equals the start level, and the worker
		/// thread itself keeps running.
		/// </summary>
		private void abortJob(int currentLevel)
		{
			if (!finished)
			{
				finished = true;
				if (global::UnityThreadHelper.Dispatcher != null && currentLevel == levelLoaded)
				{
					UnityThreadHelper.Dispatcher.Dispatch(() =>
					{
						if (this.callback != null)
							this.callback.onConnectionError(functionName, new ZentaRa.Client.InternetException("Abort connection"));
						else
							this.onError(new ZentaRa.Client.InternetException("Abort connection"));

					});
				}
				finishExecution();
			}
		}

		/// <summary>
		/// The loading indicator is hidden only in the original scene, or when scene checks are
		/// off. The job is handed to the manager for removal in every case.
		/// </summary>
		private void finishExecution()
		{
			int currentLevel = SceneManager.GetActiveScene().buildIndex;
			if (!_checkScene || currentLevel == this.levelLoaded)
			{

				if (this.callback != null)
					this.callback.hideLoading(functionName);

			}
			closeJob();
		}
	}
}
