using System;

namespace ZentaRa.ConnectionManager
{
    /// <summary>
    /// The work of a job, run on a worker thread.
    /// </summary>
    public delegate void executeCode();
    public delegate void SuccessConnection();
    public delegate void ErrorConnection(Exception e);

    /// <summary>
    /// A screen that runs jobs by name; ConnectionJob calls it on the main thread.
    /// </summary>
    public interface IConnectionCallback
    {
        void showLoading(string functionName);
        void hideLoading(string functionName);
        void onConnectionSuccess(string functionName);
        void onConnectionError(string functionName, Exception e);
    }
}
