/*
 * These tests run WebRequest against a one-shot HttpListener on loopback and advance the engine
 * frame by frame so its callbacks can run. Engine.Reset in the constructor and in Dispose keeps
 * each test's engine state apart. The bare Owner component is what WebRequest is given as its
 * owner and what Stop is called with. Loopback records the method it received and flags when its
 * reply was written, so a test can wait on the server side from its own thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>WebRequest against a loopback HTTP listener, driven by the engine's frames.</summary>
public class WebRequestTests : IDisposable
{
    class Owner : MonoBehaviour { }

    /// <summary>Answers one request with the given reply, after a delay; keeps what it got.</summary>
    sealed class Loopback : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;
        public string Method;
        /// <summary>
        /// Set on a thread-pool task and read by the test thread.
        /// </summary>
        public volatile bool Replied;

        public Loopback(int status, string type, byte[] reply, int delayMs = 0)
        {
            // Binding to port 0 lets the system choose a free port, which is released and then
            // taken by the HTTP listener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(async () =>
            {
                // Only the first request is answered; the task ends after it.
                var context = await listener.GetContextAsync();
                Method = context.Request.HttpMethod;
                await Task.Delay(delayMs);
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                // Write failures, such as a client that has already gone, are ignored, so Replied
                // is still set.
                try { await context.Response.OutputStream.WriteAsync(reply); context.Response.Close(); } catch (Exception) { }
                Replied = true;
            });
        }

        public void Dispose() => listener.Close();
    }

    readonly Owner owner;

    public WebRequestTests()
    {
        Engine.Reset();
        owner = new GameObject("owner").AddComponent<Owner>();
    }

    public void Dispose() => Engine.Reset();

    static void RunUntil(Func<bool> done)
    {
        // Capped at 600 frames so a callback that never fires ends the loop and the asserts fail
        // instead of hanging.
        for (int i = 0; i < 600 && !done(); i++) Engine.Frame();
    }

    [Fact]
    public void HttpErrorCallsOnErrorAndNeverOnSuccess()
    {
        using var server = new Loopback(404, "application/json", Encoding.UTF8.GetBytes("{\"error\":\"Not Found\"}"));
        bool succeeded = false;
        string error = null;
        UnityWebRequest.Result result = UnityWebRequest.Result.InProgress;
        new WebRequest(owner, (string)null, server.Url + "api/nothing", RequestMethod.GET, EncodeMethod.JSON, r => succeeded = true, (e, r) => { error = e; result = r; });
        RunUntil(() => error != null);
        Assert.False(succeeded);
        // The error text is the HTTP status line of the reply.
        Assert.Equal("HTTP/1.1 404 Not Found", error);
        Assert.Equal(UnityWebRequest.Result.ProtocolError, result);
    }

    [Fact]
    public void StoppedRequestRunsNoCallback()
    {
        using var server = new Loopback(200, "application/json", Encoding.UTF8.GetBytes("{}"), 300);
        bool called = false;
        var request = new WebRequest(owner, "a=1", server.Url + "api/decks", RequestMethod.GET, EncodeMethod.JSON, r => called = true, (e, r) => called = true);
        // Waiting until the server has the request makes Stop happen while the request is in
        // flight, during the 300 ms delay.
        Assert.True(SpinWait.SpinUntil(() => server.Method != null, 5000));
        request.Stop(owner);
        Assert.True(SpinWait.SpinUntil(() => server.Replied, 5000));
        // The extra frames give any late callback a chance to run before checking that none did.
        Engine.RunFrames(5);
        Assert.False(called);
    }
}
