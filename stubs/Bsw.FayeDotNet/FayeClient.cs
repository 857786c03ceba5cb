// Stand-in for the NuGet packages Bsw.WebSocket4Net.Wrapper and Bsw.FayeDotNet: a small Bayeux (Faye)
// client over System.Net.WebSockets, with only the members the app uses.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bsw.WebSocket4Net.Wrapper.Socket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bsw.WebSocket4Net.Wrapper.Socket
{
	public interface IWebSocket
	{
		string Url { get; }
	}

	public class WebSocketClient : IWebSocket
	{
		public WebSocketClient(string url) { Url = url; }

		public string Url { get; }
	}
}

namespace Bsw.FayeDotNet.Client
{
	public interface IFayeClient
	{
		Task<IFayeConnection> Connect();
	}

	public interface IFayeConnection
	{
		Task Subscribe(string channel, Action<string> handler);
	}

	public class FayeClient : IFayeClient
	{
		readonly IWebSocket socket;

		public FayeClient(IWebSocket socket) { this.socket = socket; }

		public async Task<IFayeConnection> Connect()
		{
			var connection = new FayeConnection();
			await connection.Open(new Uri(socket.Url));
			return connection;
		}
	}

	class FayeConnection : IFayeConnection
	{
		readonly ClientWebSocket ws = new ClientWebSocket();
		readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
		readonly ConcurrentDictionary<string, TaskCompletionSource<JObject>> pending = new();
		readonly ConcurrentDictionary<string, Action<string>> handlers = new();
		volatile bool closed;
		int lastId;
		string clientId;

		public async Task Open(Uri uri)
		{
			using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
				await ws.ConnectAsync(uri, timeout.Token);
			_ = Receive();
			var reply = await Request(new JObject {
				["channel"] = "/meta/handshake", ["version"] = "1.0",
				["supportedConnectionTypes"] = new JArray("websocket") });
			clientId = (string)reply["clientId"];
			_ = KeepConnected();
		}

		public async Task Subscribe(string channel, Action<string> handler)
		{
			if (handler != null)
				handlers.AddOrUpdate(channel, handler, (_, old) => old + handler);
			await Request(new JObject { ["channel"] = "/meta/subscribe", ["subscription"] = channel });
		}

		// The server holds each /meta/connect until it has news or times out; the next goes out when one is answered.
		async Task KeepConnected()
		{
			try {
				while (true)
					await Request(new JObject { ["channel"] = "/meta/connect", ["connectionType"] = "websocket" });
			} catch (Exception) {
			}
		}

		async Task<JObject> Request(JObject message)
		{
			var id = Interlocked.Increment(ref lastId).ToString();
			message["id"] = id;
			if (clientId != null)
				message["clientId"] = clientId;
			var reply = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
			pending[id] = reply;
			var bytes = Encoding.UTF8.GetBytes(new JArray(message).ToString(Formatting.None));
			await sendLock.WaitAsync();
			try {
				if (closed)
					throw new WebSocketException("The Faye connection is closed.");
				await ws.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None);
			} catch (Exception) {
				pending.TryRemove(id, out _);
				throw;
			} finally {
				sendLock.Release();
			}
			var answer = await reply.Task;
			if ((bool?)answer["successful"] != true)
				throw new InvalidOperationException(message["channel"] + " failed: " + answer["error"]);
			return answer;
		}

		async Task Receive()
		{
			var buffer = new byte[8192];
			var text = new MemoryStream();
			try {
				while (true) {
					var result = await ws.ReceiveAsync(buffer, CancellationToken.None);
					if (result.MessageType == WebSocketMessageType.Close)
						break;
					text.Write(buffer, 0, result.Count);
					if (!result.EndOfMessage)
						continue;
					JToken messages;
					try {
						messages = JToken.Parse(Encoding.UTF8.GetString(text.ToArray()));
					} catch (JsonException) {
						continue;
					} finally {
						text.SetLength(0);
					}
					foreach (var m in (messages as JArray ?? new JArray(messages)).OfType<JObject>())
						Dispatch(m);
				}
			} catch (Exception) {
			}
			// Once the socket ends, the connection stays closed and every waiting request fails;
			// nothing reconnects or reports the loss, whereas the library's connection reports a
			// lost connection and tries to reestablish it.
			closed = true;
			foreach (var id in pending.Keys)
				if (pending.TryRemove(id, out var reply))
					reply.TrySetException(new WebSocketException("The Faye connection is closed."));
		}

		void Dispatch(JObject m)
		{
			var channel = (string)m["channel"];
			if (m["data"] != null && channel != null && !channel.StartsWith("/meta/")) {
				if (handlers.TryGetValue(channel, out var handler))
					try {
						handler(m["data"].ToString(Formatting.None));
					} catch (Exception) {
					}
			} else if ((string)m["id"] is string id && pending.TryRemove(id, out var reply)) {
				reply.TrySetResult(m);
			}
		}
	}
}
