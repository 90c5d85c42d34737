// Stand-in for the HTTP helper of AWS's Signature Version 4 sample (AWSSignatureV4_S3_Sample.Util.HttpHelpers): sends
// the request for real with HttpClient, to the endpoint given or to the address that EndpointOverride names.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace AWSSignatureV4_S3_Sample.Util
{
    public static class HttpHelpers
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>Where requests go instead of the endpoint's scheme, host and port (the path stays), e.g.
        /// "http://127.0.0.1:8080" for a listener on this machine. Null means the KINESIS_ENDPOINT environment
        /// variable, and when that is unset too, the endpoint itself.</summary>
        public static string EndpointOverride { get; set; }

        /// <summary>Sends the request with the headers as given (the signed Host header included) and returns the
        /// response body. A response that is not a success is written to the console.</summary>
        public static string InvokeHttpRequest(Uri endpointUri, string httpMethod, IDictionary<string, string> headers, string requestBody)
        {
            using (var request = new HttpRequestMessage(new HttpMethod(httpMethod), Target(endpointUri)))
            {
                if (requestBody != null) request.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(requestBody));
                foreach (KeyValuePair<string, string> header in headers)
                {
                    switch (header.Key.ToLowerInvariant())
                    {
                        case "content-type":
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                            break;
                        case "content-length":
                            // HttpClient writes the length of the bytes it sends.
                            break;
                        case "host":
                            request.Headers.Host = header.Value;
                            break;
                        default:
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            break;
                    }
                }

                using (HttpResponseMessage response = client.Send(request))
                {
                    string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                        Console.WriteLine("HTTP " + (int)response.StatusCode + " from " + request.RequestUri + ": " + body);
                    return body;
                }
            }
        }

        private static Uri Target(Uri endpointUri)
        {
            string address = EndpointOverride ?? Environment.GetEnvironmentVariable("KINESIS_ENDPOINT");
            if (string.IsNullOrEmpty(address)) return endpointUri;
            var target = new Uri(address);
            return new UriBuilder(endpointUri) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri;
        }
    }
}
