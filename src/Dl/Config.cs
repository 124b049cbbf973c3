/*
 * Reads one product's node from the JSON catalogue at FilePath, which must be set first, and
 * returns its version numbers.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;

namespace Galrarix.Dl
{
    /// <summary>
    /// 本地选型库
    /// </summary>
    public static class Config
    {
        public static string FilePath { get; set; }

        public static int GetProdVersion(string prodid)
        {
            return (int)GetProduct(prodid)["Version"];
        }

        public static int GetDbVersion(string prodid)
        {
            return (int)GetProduct(prodid)["DbVersion"];
        }

        internal static JsonNode GetProduct(string prodid)
        {
            // The whole file is read and parsed on every call, so edits to it show on the next
            // call.
            return JsonNode.Parse(File.ReadAllText(FilePath))[prodid] ?? throw new Exception($"Product {prodid} is not in the catalogue");
        }
    }
}
