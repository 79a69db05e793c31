/*
 * Rejoins a channel a few seconds after this client is kicked from it. Load registers add and
 * remove callbacks with the server manager, which hook and unhook the kick handler on each
 * server's client. A kick aimed at this client is passed to the thread pool, where Rejoin
 * announces the wait, sleeps, then joins.
 */
using System;
using System.Collections;
using System.Threading;
using LannoDor;
using LannoDor.Forms;

[Serializable]
public class AutoRejoin : BooPlugin {
	protected ArrayList servers;
	protected Random rand;

	public AutoRejoin() {
		servers = new ArrayList();
		rand = new Random();
	}

	public void OnKick(object sender, KickEventArgs e) {
		IrcClient cl = sender as IrcClient;
		if (cl.IsMe(e.Whom)) {
			// Queued so that the sleep in Rejoin does not block the thread raising the kick event.
			ThreadPool.QueueUserWorkItem(new WaitCallback(Rejoin), e);
		}
	}

	public void Rejoin(object obj) {
		try {
			KickEventArgs e = obj as KickEventArgs;
			IrcClient cl = e.IrcClient;
			ServerWindow window = cl.Tag as ServerWindow;

			// Upper bound is exclusive, so the wait is 3 to 6 seconds. Kicks are handled on pool
			// threads, so the shared generator is used under its lock.
			int seconds;
			lock (rand) seconds = rand.Next(3, 7);
			window.Print("Kicked from " + e.Channel + ", Rejoining in " + seconds + " seconds...");
			Thread.Sleep(seconds * 1000);
			window.Join(e.Channel);
		} catch (Exception ex) {
			// Caught here because an unhandled exception on a pool thread would end the process.
			Trace(ex);
		}
	}

	public void OnServerAdded(object sender, ServerWindow server) {
		server.IrcClient.ChannelKick += new KickEventHandler(OnKick);
		servers.Add(server);
	}

	public void OnServerRemoved(object sender, ServerWindow server) {
		// A new delegate still unsubscribes, since delegates compare equal by target and method.
		server.IrcClient.ChannelKick -= new KickEventHandler(OnKick);
		servers.Remove(server);
	}

	public override void Load() {
		ServerMgr.Instance.AddServerEvents(new ServerEventHandler(OnServerAdded), new ServerEventHandler(OnServerRemoved), true);
	}

	public override void Unload() {
		ServerMgr.Instance.RemoveServerEvents(new ServerEventHandler(OnServerAdded), new ServerEventHandler(OnServerRemoved), true);
	}
}
