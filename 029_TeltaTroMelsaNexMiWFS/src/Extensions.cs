/*
 * Formats a key/value pair as "key=value", and prefixes each XPath step when the prefix is
 * registered, so "/a/b" with "wfs" becomes "/wfs:a/wfs:b".
 */
using System.Collections.Generic;
using System.Xml;
using System;


namespace TeltaTro.MelsaNex.MiWFS
{
    internal static class Extensions
    {
        public static string ToKeyValueString<TKey, TValue>(this KeyValuePair<TKey, TValue> kvp)
        {
            return $"{kvp.Key}={kvp.Value}";
        }

        public static string XPathWithNamespace(this XmlNamespaceManager nsManager, string prefix, string xpath)
        {
            return nsManager.LookupNamespace(prefix) != null ? xpath.Replace("/", $"/{prefix}:") : xpath;
        }
    }
}
