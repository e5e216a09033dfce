/*
 * Parses the query part of a URI into a key/value dictionary and returns values with '&'
 * unescaped. The static helpers build navigation URIs with '&' escaped inside values, so a value
 * that contains '&' survives the split on the separator.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Torrerio.WindowsPhone.Common
{
    public class QueryStringHelper
    {
        /// <summary>
        /// After the parameterless constructor this stays null until Consume runs, and GetValue
        /// reads it without a null check.
        /// </summary>
        IDictionary<string, string> m_queryStringDic;
        char _seperator = '&';
        public char Seperator
        {
            get { return _seperator; }
            set { _seperator = value; }
        }

        public QueryStringHelper(IDictionary<string, string> queryStringDic)
        {
            m_queryStringDic = queryStringDic;
        }

        public QueryStringHelper(string url)
        {
            Consume(url);
        }

        public QueryStringHelper()
        {

        }

        public void Consume(string url)
        {
            this.m_queryStringDic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(url))
            {
                var queryIndex = url.IndexOf('?');
                // A '?' at index 0 is ignored, so "?a=1" yields nothing. For example,
                // "/Page.xaml?id=5&n=x" yields id=5 and n=x.
                if (queryIndex > 0)
                {
                    // The split uses the current Seperator, so a custom separator must be set
                    // before Consume. The string constructor always uses the default '&'.
                    var queries = url.Substring(queryIndex + 1).Split(_seperator);
                    foreach (var query in queries)
                    {
                        var splitIndex = query.IndexOf('=');
                        // Pieces with no '=', or with '=' at the start, have no key and are
                        // skipped. A repeated key keeps its last value.
                        var key = splitIndex > 0 ? query.Remove(splitIndex) : null;
                        var value = splitIndex > 0 ? query.Substring(splitIndex + 1) : null;
                        if (!string.IsNullOrEmpty(key))
                        {
                            m_queryStringDic[key] = value;
                        }
                    }
                }
            }
        }

        public string GetValue(string valueName)
        {
            if (!m_queryStringDic.ContainsKey(valueName))
                return null;
            return StringHelper.UnescapeAmpersand(m_queryStringDic[valueName]);
        }

        public static string FormNavigationUri(string pageName, string key, string value)
        {
      return string.Format("/{0}?{1}={2}", pageName, key, StringHelper.EscapeAmpersand(value));
        }

        public static string AppendValueToUri(string uri, string key, string value)
        {
            // The pair is joined with a literal '&' whatever the Seperator is, and the uri is
            // expected to contain a '?' already.
            return uri + "&" + key + "=" + StringHelper.EscapeAmpersand(value);
        }
    }
}
