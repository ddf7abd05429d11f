/*
 * Exercises the network module's form queue and its coroutine tasks. WriteData fills the static
 * formQueue, WriteSend posts it and returns a coroutine, and ACoroutineManager runs that coroutine
 * and hands its WWW to a callback. The tests check that a sent or failed request empties the
 * queue, and that a stopped task never calls back.
 */
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.NetWorkManagerModule;
using UnityEngine;
using UnityStub;
using Xunit;

public class NetWorkTests : Harness
{
    [Fact]
    public void WriteSendPostsTheQueuedFieldsAndClearsTheQueue()
    {
        // The reply is keyed to phone=138, the first value written for phone. The text and request
        // asserts show that the later 999 neither replaced it nor was sent.
        Reply("admin_panel/client_new/login.php@phone=138", "[{\"user_id\":\"7\"}]");
        Host.Start("Empty");
        NetWorkManagerModuleController.Instance.WriteData("phone", "138");
        NetWorkManagerModuleController.Instance.WriteData("phone", "999");
        NetWorkManagerModuleController.Instance.WriteData("password", "x");
        string text = null;
        ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_Login), o => text = (o as WWW).text);

        Assert.True(WaitFor(() => text != null));
        Assert.Equal("[{\"user_id\":\"7\"}]", text);
        Assert.Contains(Requests, r => r.StartsWith("POST /admin_panel/client_new/login.php phone=138 password=x"));
        // formQueue is static, so a queue that is not emptied would carry these fields into the
        // next request.
        Assert.Empty(NetWorkManagerModuleController.formQueue);
    }

    [Fact]
    public void AFailedSendIsLoggedAndStillClearsTheQueue()
    {
        // No reply is set up for missing.php, so the server answers 404.
        Host.Start("Empty");
        NetWorkManagerModuleController.Instance.WriteData("user_id", "1");
        WWW www = null;
        ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend("missing.php"), o => www = o as WWW);

        Assert.True(WaitFor(() => www != null));
        Assert.StartsWith("404", www.error);
        Assert.True(Logged("[error] 404"));
        // The queue is emptied even when the request fails.
        Assert.Empty(NetWorkManagerModuleController.formQueue);
    }

    [Fact]
    public void AStoppedTaskNeverCallsBack()
    {
        Reply("products/a.jpg", "x");
        Host.Start("Empty");
        var task = NetWorkManagerModuleController.Instance.get_image("products/a.jpg");
        bool called = false;
        ACoroutineManager.StartCoroutineTask(task, o => called = true);
        // Current is read after starting, so the test can wait on the yielded WWW itself rather
        // than on the callback.
        WWW www = task.Current as WWW;
        ACoroutineManager.StopCoroutineTask(task);
        Assert.True(WaitFor(() => www.isDone));
        // Two more frames give the stopped task time in which it would otherwise have run its
        // callback.
        Host.RunFrames(2);
        Assert.False(called);
    }
}
