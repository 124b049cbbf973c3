/*
 * Takes a catalogue path, a product id, an optional server URL and name=value choices from the
 * command line. It then prints each ProdLib answer for that product as JSON, in offline mode
 * unless a server URL was given.
 */
using Galrarix.Api;
using Galrarix.Json;
using System;
using System.Linq;
using System.Text.Json;

namespace Galrarix.Example
{
    // Run as: CATALOGUE PRODID [SERVER_URL] PARAM=VALUE...
    class Program
    {
        static void Main(string[] args)
        {
            Action<string, object> print = (name, value) => Console.WriteLine(name + ": " + JsonSerializer.Serialize(value));
            ProdLib.LocalProdPath = args[0];
            var offline = !(args.Length > 2 && args[2].StartsWith("http://"));
            if (!offline)
                ProdLib.DownServerApiUrl = args[2];
            // Each choice splits at its first '=' only, so Note=a=b gives key Note and value a=b.
            var config = new ConfigEntity { ProdID = args[1], Params = args.Skip(offline ? 2 : 3).Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) };
            try
            {
                print("ProductVersion", ProdLib.GetProductVersion(config.ProdID, offline));
                print("DbVersion", ProdLib.GetDbVersion(config.ProdID, offline));
                print("BuyParams", ProdLib.GetBuyParams(config.ProdID, offline));
                print("FilterBuyParams", ProdLib.FilterBuyParams(config, offline));
                print("FeatureModel", ProdLib.BuildFeatureModel(config, offline));
                print("StepModel", ProdLib.BuildStepModel(config, offline));
                ProdLib.BatchBuildStepEvent += row => print("BatchStepModel", row);
                ProdLib.RaiseBatchBuildStepEvent(config.ProdID);
            }
            catch (Exception e)
            {
                // Any failure in the calls skips the remaining prints and sets exit code 1.
                Console.WriteLine("Error: " + e.Message);
                Environment.ExitCode = 1;
            }
        }
    }
}
