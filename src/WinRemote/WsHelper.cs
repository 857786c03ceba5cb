using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using RestSharp;
using RestSharpEx;

namespace WinRemote
{
	/// <summary>
	/// Calls the server at Settings.BaseUrl and reads its JSON answers as T. The stored auth token goes
	/// with every call unless the parameters carry one of their own.
	/// </summary>
	internal class WsHelper<T> where T : IWsType
	{
		public string Get(string path, Hashtable parameters)
		{
			return new RestClient(Settings.BaseUrl).GetContentAsync(Request(path, Method.GET, parameters)).Result;
		}

		public T GetObject(string path, Hashtable parameters)
		{
			return JsonConvert.DeserializeObject<T>(Get(path, parameters));
		}

		public List<T> GetList(string path, Hashtable parameters)
		{
			return JsonConvert.DeserializeObject<List<T>>(Get(path, parameters));
		}

		public T Post(string path, Hashtable parameters)
		{
			return JsonConvert.DeserializeObject<T>(Execute(path, Method.POST, parameters).Content);
		}

		/// <summary>
		/// The whole response, so callers can read its status. No answer at all throws.
		/// </summary>
		public IRestResponse Execute(string path, Method method, Hashtable parameters)
		{
			return new RestClient(Settings.BaseUrl).GetResponseAsync(Request(path, method, parameters)).Result;
		}

		static IRestRequest Request(string path, Method method, Hashtable parameters)
		{
			var request = new RestRequest(path, method);
			if (Settings.AuthToken != null && !parameters.ContainsKey("auth_token"))
				request.AddParameter("auth_token", Settings.AuthToken);
			foreach (DictionaryEntry parameter in parameters)
				request.AddParameter((string)parameter.Key, parameter.Value);
			return request;
		}
	}
}
