// Stand-in for the signer classes of AWS's Signature Version 4 sample (AWSSignatureV4_S3_Sample.Signers): signs a
// request with SigV4 for real (canonical request, string to sign, HMAC-SHA256 signing key) for the Authorization header.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace AWSSignatureV4_S3_Sample.Signers
{
    public abstract class AWS4SignerBase
    {
        protected const string SCHEME = "AWS4";
        protected const string ALGORITHM = "HMAC-SHA256";
        protected const string TERMINATOR = "aws4_request";
        protected const string ISO8601BasicFormat = "yyyyMMddTHHmmssZ";
        protected const string DateStringFormat = "yyyyMMdd";
        protected const string X_Amz_Date = "X-Amz-Date";

        /// <summary>SHA-256, a new instance at each use so that threads signing at once share none.</summary>
        public static HashAlgorithm CanonicalRequestHashAlgorithm { get { return SHA256.Create(); } }

        public Uri EndpointUri { get; set; }
        public string HttpMethod { get; set; }
        public string Service { get; set; }
        public string Region { get; set; }

        public static string ToHexString(byte[] data, bool lowercase)
        {
            string hex = Convert.ToHexString(data);
            return lowercase ? hex.ToLowerInvariant() : hex;
        }

        /// <summary>Header names, lower case, sorted and joined by ';'.</summary>
        protected static string CanonicalizeHeaderNames(IDictionary<string, string> headers)
        {
            return string.Join(";", headers.Keys.Select(k => k.ToLowerInvariant()).OrderBy(k => k, StringComparer.Ordinal));
        }

        /// <summary>One "name:value\n" line a header, names lower case and sorted, values trimmed with inner runs of
        /// spaces made one.</summary>
        protected static string CanonicalizeHeaders(IDictionary<string, string> headers)
        {
            var sb = new StringBuilder();
            foreach (var header in headers.OrderBy(h => h.Key.ToLowerInvariant(), StringComparer.Ordinal))
                sb.Append(header.Key.ToLowerInvariant()).Append(':').Append(Regex.Replace(header.Value.Trim(), " +", " ")).Append('\n');
            return sb.ToString();
        }

        /// <summary>The endpoint's path, URL-encoded but for '/'; "/" when empty.</summary>
        protected string CanonicalResourcePath()
        {
            string path = EndpointUri.AbsolutePath;
            return string.IsNullOrEmpty(path) ? "/" : UrlEncode(path, true);
        }

        /// <summary>"a=1&amp;b=2" made canonical: each name and value URL-encoded, sorted by name then value.</summary>
        protected static string CanonicalQueryString(string queryParameters)
        {
            if (string.IsNullOrEmpty(queryParameters)) return string.Empty;
            var pairs = queryParameters.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p =>
            {
                int eq = p.IndexOf('=');
                return eq < 0 ? (Name: UrlEncode(p, false), Value: string.Empty)
                              : (Name: UrlEncode(p.Substring(0, eq), false), Value: UrlEncode(p.Substring(eq + 1), false));
            });
            return string.Join("&", pairs.OrderBy(p => p.Name, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal)
                                         .Select(p => p.Name + "=" + p.Value));
        }

        /// <summary>RFC 3986 encoding: letters, digits and "-_.~" stay (and '/' in a path), every other UTF-8 byte
        /// becomes %XX.</summary>
        protected static string UrlEncode(string data, bool isPath)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(data))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || "-_.~".IndexOf(c) >= 0 || (isPath && c == '/'))
                    sb.Append(c);
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        protected static byte[] ComputeKeyedHash(byte[] key, string data)
        {
            return HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(data));
        }

        /// <summary>The SigV4 signing key: HMAC chain over date, region, service and "aws4_request".</summary>
        protected static byte[] DeriveSigningKey(string awsSecretKey, string dateStamp, string region, string service)
        {
            byte[] kDate = ComputeKeyedHash(Encoding.UTF8.GetBytes(SCHEME + awsSecretKey), dateStamp);
            byte[] kRegion = ComputeKeyedHash(kDate, region);
            byte[] kService = ComputeKeyedHash(kRegion, service);
            return ComputeKeyedHash(kService, TERMINATOR);
        }
    }

    /// <summary>Signs a request whose body hash is known, for an Authorization header.</summary>
    public class AWS4SignerForPOST : AWS4SignerBase
    {
        /// <summary>Adds the X-Amz-Date header (and Host, when absent) to headers, which then go with the request,
        /// and returns the value of the Authorization header.</summary>
        public string ComputeSignature(IDictionary<string, string> headers, string queryParameters, string bodyHash,
                                       string awsAccessKey, string awsSecretKey)
        {
            DateTime requestDateTime = DateTime.UtcNow;
            string dateTimeStamp = requestDateTime.ToString(ISO8601BasicFormat, System.Globalization.CultureInfo.InvariantCulture);
            headers.Add(X_Amz_Date, dateTimeStamp);

            if (!headers.Keys.Any(k => string.Equals(k, "Host", StringComparison.OrdinalIgnoreCase)))
                headers.Add("Host", EndpointUri.IsDefaultPort ? EndpointUri.Host : EndpointUri.Host + ":" + EndpointUri.Port);

            string signedHeaders = CanonicalizeHeaderNames(headers);
            string canonicalRequest = HttpMethod + "\n"
                + CanonicalResourcePath() + "\n"
                + CanonicalQueryString(queryParameters) + "\n"
                + CanonicalizeHeaders(headers) + "\n"
                + signedHeaders + "\n"
                + bodyHash;

            string dateStamp = requestDateTime.ToString(DateStringFormat, System.Globalization.CultureInfo.InvariantCulture);
            string scope = dateStamp + "/" + Region + "/" + Service + "/" + TERMINATOR;

            string stringToSign = SCHEME + "-" + ALGORITHM + "\n" + dateTimeStamp + "\n" + scope + "\n"
                + ToHexString(CanonicalRequestHashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(canonicalRequest)), true);

            byte[] signingKey = DeriveSigningKey(awsSecretKey, dateStamp, Region, Service);
            string signature = ToHexString(ComputeKeyedHash(signingKey, stringToSign), true);

            return SCHEME + "-" + ALGORITHM + " Credential=" + awsAccessKey + "/" + scope
                + ", SignedHeaders=" + signedHeaders + ", Signature=" + signature;
        }
    }
}
