/*
 * Each verb comes in a raw form that returns RestSharp's IRestResponse and a typed form that
 * returns a TResult, which needs a parameterless constructor.
 */
using System.Collections.Generic;
using RestSharp;

namespace Application.Core.Services
{
    /// <summary>
    /// Requests to the application server.
    /// </summary>
    public interface IHttpService
    {
        IRestResponse Post(string url, object body = null, ICollection<HttpHeader> headers = null);
        /// <summary>
        /// Unlike the raw Post, this one takes no headers and has no default body.
        /// </summary>
        TResult Post<TResult>(string url, object body) where TResult : new();
        IRestResponse Get(string url, ICollection<HttpHeader> headers = null);
        TResult Get<TResult>(string url, ICollection<HttpHeader> headers = null) where TResult : new();
    }
}
