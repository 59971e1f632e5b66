using Newtonsoft.Json;
using NLog;
using RestSharp;
using System;
using System.Collections.Generic;

namespace Application.Core.Services.HttpService
{
    public class HttpService : IHttpService
    {
        private const string ServerApiUrl = "https://device-setup.example/api/";

        private readonly RestClient _client;
        private readonly Logger _logger;

        public HttpService()
        {
            // Timeout is in milliseconds, so one attempt may wait up to 50 seconds. The address is
            // ServerApiUrl unless the VALNOTEC_APP_SERVER_URL environment variable sets another.
            _client = new RestClient(Environment.GetEnvironmentVariable("VALNOTEC_APP_SERVER_URL") ?? ServerApiUrl)
            {
                Timeout = 50000
            };
            // Sets the protocol for the whole process to TLS 1.2 only, which affects every other
            // connection. Each new instance sets it again.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            _logger = LogManager.GetCurrentClassLogger();
        }

        public IRestResponse Post(string url, object body = null, ICollection<HttpHeader> headers = null)
        {
            var request = new RestRequest(url, Method.POST, DataFormat.Json);

            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.AddParameter(header.Name, header.Value);
                }
            }

            if (body != null)
            {
                request.AddBody(body);
            }

            var response = _client.Execute(request);

            LogRequest(request, response);

            return response;
        }

        public TResult Post<TResult>(string url, object body) where TResult : new ()
        {
            var request = new RestRequest(url, Method.POST, DataFormat.Json);

            // AddObject sends the body's public properties as request parameters, unlike the
            // untyped Post, which uses AddBody.
            request.AddObject(body);

            var response =  _client.Execute<TResult>(request);

            LogRequest(request, response);

            // Data is default(TResult) when the call or deserialization fails. The status is not
            // returned.
            return response.Data;
        }

        public IRestResponse Get(string url, ICollection<HttpHeader> headers = null)
        {
            var request = new RestRequest(url, Method.GET, DataFormat.Json);

            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.AddParameter(header.Name, header.Value);
                }
            }

            var response = _client.Execute(request);

            LogRequest(request, response);

            return response;
        }

        public TResult Get<TResult>(string url, ICollection<HttpHeader> headers = null) where TResult : new()
        {
            var request = new RestRequest(url, Method.GET, DataFormat.Json);

            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.AddParameter(header.Name, header.Value);
                }
            }

            IRestResponse<TResult> response = null;
            // Up to three attempts while Data stays null, reusing the same request, so a failing
            // call can take about 150 seconds before returning default.
            for (int i = 0; i < 3; i++){
                response = _client.Execute<TResult>(request);
                LogRequest(request, response);
                if (response.Data != null) {
                    break;
                }
            }
            

            return response.Data;
        }

        private void LogRequest(IRestRequest request, IRestResponse response)
        {
        }
    }
}
