using System;
using System.Threading.Tasks;
using Bsw.WebSocket4Net.Wrapper.Socket;
using Bsw.FayeDotNet.Client;

namespace WinRemote
{
	class SocketHelper
	{
		private Bsw.WebSocket4Net.Wrapper.Socket.IWebSocket _websocket;
		private IFayeClient fayeClient;
		private IFayeConnection _connection;
		/// <summary>
		/// Event which is raised when the Countdown changes.
		/// The seconds are given as a string.
		/// </summary>
		public event Action<string> CountdownChanged;
		/// <summary>
		/// Event which is raised wehrn the Voters changes
		/// </summary>
		public event Action<string> VotersChanged;

		/// <summary>
		/// Must finish before any Subscribe call, since _connection is null until Connect returns.
		/// </summary>
		public async Task Execute()
		{
			_websocket = new WebSocketClient(Settings.BaseSocketUrl);
			fayeClient = new FayeClient(_websocket);
			_connection = await fayeClient.Connect();
		}

		public async Task Subscribe(string channel, Action<string> handler)
		{
			await _connection.Subscribe(channel, handler);
		}

		/// <summary>
		/// The event's current handlers are passed when subscribing, so attach them first. Handlers
		/// added afterwards are not called for this channel.
		/// </summary>
		public async Task SubscribeToSurveyCountdown(string surveyID)
		{
			await Subscribe("/s/" + surveyID, CountdownChanged);
		}

		public async Task SubscribeToSurveyVoters(string surveyID)
		{
			await Subscribe("/v/" + surveyID, VotersChanged);
		}

	}

}
