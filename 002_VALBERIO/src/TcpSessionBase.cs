using System;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// A client session with a server: Start connects on a background thread and hands the
/// connection to HandleClient. What the session reports reaches the caller through OnStatus,
/// OnStep and OnProgress; Finished is raised when it ends, whatever the outcome.
/// </summary>
internal abstract class TcpSessionBase : IDisposable
{
    private readonly string address;
    private readonly string port;
    private TcpClient client;
    private volatile bool running;

    public Action<string> OnStatus;
    public Action<string> OnStep;
    public Action<int> OnProgress;
    public Action Finished;

    protected TcpSessionBase(string serverAddress, string strPort)
    {
        address = serverAddress;
        port = strPort;
    }

    protected abstract void HandleClient(TcpClient client, object arg);

    public bool IsRunning
    {
        get { return running; }
    }

    /// <summary>
    /// Starts the session on a background thread; false when one is already running.
    /// </summary>
    public bool Start(object arg)
    {
        if (running)
            return false;
        running = true;
        Thread t = new Thread(() => Run(arg));
        t.IsBackground = true;
        t.Start();
        return true;
    }

    /// <summary>
    /// Runs one session on the calling thread. Every error ends the session and is reported.
    /// </summary>
    public void Run(object arg)
    {
        running = true;
        try
        {
            client = new TcpClient();
            client.ReceiveTimeout = 30000;
            client.SendTimeout = 30000;
            client.Connect(address, int.Parse(port));
            HandleClient(client, arg);
        }
        catch (Exception ex)
        {
            TellStatus(ex.Message);
        }
        finally
        {
            Stop();
            running = false;
            if (Finished != null)
                Finished();
        }
    }

    /// <summary>
    /// Closes the connection, which ends a running session.
    /// </summary>
    public void Stop()
    {
        TcpClient c = client;
        client = null;
        if (c != null)
            c.Close();
    }

    public void Dispose()
    {
        Stop();
    }

    protected void TellStatus(string msg)
    {
        if (OnStatus != null)
            OnStatus(msg);
    }

    protected void Step(string msg)
    {
        if (OnStep != null)
            OnStep(msg);
    }

    protected void Step(int percent)
    {
        if (OnProgress != null)
            OnProgress(percent);
    }
}
