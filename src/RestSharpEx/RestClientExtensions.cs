/*
 * Wraps RestSharp's callback-based ExecuteAsync in Tasks.
 */
using System;
using System.Threading.Tasks;
using RestSharp;

namespace RestSharpEx
{
	public static class RestClientExtensions
	{
		private static Task<T> SelectAsync<T>(
			this RestClient client, IRestRequest request,
			Func<IRestResponse, T> selector)
		{
			// The callback settles this source: the task fails with the response's ErrorException
			// if there is one, and otherwise completes with the selector's result.
			var tcs = new TaskCompletionSource<T>();
			client.ExecuteAsync(request, r =>
				{
					if (r.ErrorException == null)
						tcs.SetResult(selector(r));
					else
						tcs.SetException(r.ErrorException);
				}
				);

			return tcs.Task;
		}

		public static Task<string> GetContentAsync(
			this RestClient client, IRestRequest request)
		{
			return client.SelectAsync(request, r => r.Content);
		}

		/// <summary>
		/// Hands back the whole response, with status and headers, not just its content.
		/// </summary>
		public static Task<IRestResponse> GetResponseAsync(
			this RestClient client, IRestRequest request)
		{
			return client.SelectAsync(request, r => r);
		}
	}
}
