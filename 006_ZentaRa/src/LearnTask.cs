/*
 * Base for the lesson steps: it holds the timing and scheduling flags that subclasses set in their
 * constructors, exposes them read-only except Completed, and gives no-op defaults for Execute,
 * ExecuteImmediately, Undo, Forward and Stop.
 */
using System;

public class LearnTask
{
    protected LearnAction action;
    protected bool overlap;
    protected bool waitForCompletion;

    protected float timeForCompletion;
    protected float timeForForwarding;

    protected bool completed;

    public LearnTask()
    {

    }

    public LearnAction Action { get { return action; } }
    public bool Overlap { get { return overlap; } }
    public bool WaitForCompletion { get { return waitForCompletion; } }
    public bool Completed { get { return completed; } set { completed = value; } }

    /// <summary>
    /// Looked up through the learning manager on each access rather than stored.
    /// </summary>
    protected LearnStateMachine StateMachine
    {
        get { return LearningManagerRefs.learningManager.StateMachine; }
    }

    public virtual void Execute()
    {

    }

    public virtual void ExecuteImmediately()
    {

    }
    
    public virtual void Undo()
    {

    }

    public virtual void Forward()
    {

    }

    public virtual void Stop()
    {
        
    }

    /// <summary>
    /// Returns the seconds the subclass stored; Undo in some subclasses changes this value.
    /// </summary>
    public float GetCompletionTime()
    {
        return timeForCompletion;
    }

    public float GetForwardingTime()
    {
        return timeForForwarding;
    }
}
