/*
 * Loads one product from the catalogue once and answers selection queries from its model list,
 * where each model maps parameter names to one value each. Filtering keeps the values still
 * reachable under the other choices, lookup finds the model that matches a full choice, and
 * building fills one of the product's rule templates from a model.
 */
using Galrarix.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Galrarix.Dl
{
    /// <summary>
    /// 选型服务（本地选型库中的一个产品）
    /// </summary>
    public class ConfigService : IDisposable
    {
        private readonly string prodid;
        private readonly JsonNode product;
        private readonly List<Dictionary<string, string>> models;

        /// <summary>
        /// 读取产品；两个开关没有作用
        /// </summary>
        public ConfigService(string prodid, bool option1, bool option2)
        {
            this.prodid = prodid;
            product = Config.GetProduct(prodid);
            models = product["Models"].Deserialize<List<Dictionary<string, string>>>();
        }

        public ProductParams GetBuyParams()
        {
            // Nothing chosen filters nothing out.
            var none = new ConfigEntity { Params = new Dictionary<string, string>() };
            return new ProductParams { ProdID = prodid, Params = FilterBuyParams(none, false).Params };
        }

        public FilterBuyParams FilterBuyParams(ConfigEntity config, bool option)
        {
            // Keys come in first-seen order across models, and each keeps the values of models
            // that match every other chosen parameter. With models R/S, R/L and B/S and choice
            // Color=B, Size=S, Color keeps R and B and Size keeps only S.
            var keys = models.SelectMany(m => m.Keys).Distinct();
            return new FilterBuyParams { Params = keys.ToDictionary(k => k, k => models.Where(m => Agrees(m, config, k)).Select(m => m[k]).Distinct().ToList()) };
        }

        public DimensionValue BuildFeatureModel(ConfigEntity config)
        {
            return Build("FeatureRule", Find(config));
        }

        public DimensionValue BuildStepModel(ConfigEntity config)
        {
            return Build("StepRule", Find(config));
        }

        /// <summary>
        /// 每个型号的零组件级料号行各调用一次 handler
        /// </summary>
        public void RaiseBatchBuildStepEvent(BatchBuildStepHandler handler)
        {
            foreach (var model in models)
                handler?.Invoke(Build("StepRule", model));
        }

        public void Dispose()
        {
        }

        // The model has every chosen value but that of "except".
        private static bool Agrees(Dictionary<string, string> model, ConfigEntity config, string except)
        {
            return config.Params.All(c => c.Key == except || model.GetValueOrDefault(c.Key) == c.Value);
        }

        private Dictionary<string, string> Find(ConfigEntity config)
        {
            // Equal counts plus every chosen value matching means the model has exactly the chosen
            // parameters, so a partial choice never matches.
            return models.FirstOrDefault(m => m.Count == config.Params.Count && Agrees(m, config, null))
                ?? throw new Exception($"Product {prodid} has no model for this choice");
        }

        private DimensionValue Build(string rule, Dictionary<string, string> model)
        {
            var code = (string)product[rule];
            // Each {Key} in the template becomes the model's value, so P100-{Color}-{Size} with
            // Color=R and Size=L gives P100-R-L; placeholders with no matching key stay as they
            // are.
            foreach (var p in model)
                code = code.Replace("{" + p.Key + "}", p.Value);
            return new DimensionValue { Code = code };
        }
    }
}
