/*
 * Wraps a play action with a work delegate and a completion delegate. DoTask runs the work at once
 * and marks the task completed; the next Update call sees the flag, runs the completion delegate
 * and returns true.
 */
using UnityEngine;
using ZentaRa.Model;

// Task class
public class PlayTask
{
	protected PlayActions action;
	protected executeTask task;
	protected onFinishTask endTask;
	protected bool started;
	protected bool completed;

	// Constructor
	public PlayTask(PlayActions playAction, executeTask exeTask, onFinishTask onFinish)
	{
		action = playAction;
		task = exeTask;
		endTask = onFinish;
		started = false;
		completed = false;
	}

	public bool Started
	{
		get { return started; }
	}

	public PlayActions Action
	{
		get { return action; }
	}

	// Check if method has finished and invoke the onfinish method on the first frame is has ended
	public bool Update()
	{
		// Once completed, every call runs the completion delegate again and returns true, so the
		// caller should drop the task after the first true.
		if (completed)
		{
			try
			{
				OnFinished();
			}
			catch (System.Exception e)
			{
				throw e;
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	public void DoTask()
	{
		started = true;
		try
		{
			task();
		}
		catch (System.Exception e)
		{
			// If the work throws, completed stays false, so Update keeps returning false.
			throw new System.Exception("ERROR while doing task! " + e, e.InnerException);
		}
		completed = true;
	}

	public void OnFinished()
	{
		try
		{
			endTask();
		}
		catch (System.Exception e)
		{
			throw new System.Exception("ERROR while doing task! " + e, e.InnerException);
		}
	}
}
