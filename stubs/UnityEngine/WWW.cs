// Stand-in for UnityEngine.WWW: an HTTP GET that a coroutine waits on until it is done.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly Task<string> request;

        public WWW(string url) => request = Task.Run(() => Client.GetStringAsync(url, cancel.Token));

        public override bool keepWaiting => !request.IsCompleted;

        /// <summary>Null when the answer came, else why it did not.</summary>
        public string error => request.IsCompletedSuccessfully ? null : request.Exception?.GetBaseException().Message ?? "cancelled";

        public string text => request.IsCompletedSuccessfully ? request.Result : string.Empty;

        public void Dispose() => cancel.Cancel();
    }
}
