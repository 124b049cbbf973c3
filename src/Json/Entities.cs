/*
 * Plain data shapes passed between callers, the selection service and the server as JSON; the
 * handler delegate receives one built step row at a time.
 */
using System.Collections.Generic;

namespace Galrarix.Json
{
    /// <summary>
    /// 选型参数：产品及各参数的所选值
    /// </summary>
    public class ConfigEntity
    {
        public string ProdID { get; set; }

        /// <summary>
        /// Maps each parameter name to its chosen value; a model lookup needs a value for every
        /// parameter of that model.
        /// </summary>
        public Dictionary<string, string> Params { get; set; }
    }

    /// <summary>
    /// 产品参数（购买参数）：各参数的全部可选值
    /// </summary>
    public class ProductParams
    {
        public string ProdID { get; set; }

        public Dictionary<string, List<string>> Params { get; set; }
    }

    /// <summary>
    /// 过滤后的参数：各参数仍可选的值
    /// </summary>
    public class FilterBuyParams
    {
        public Dictionary<string, List<string>> Params { get; set; }
    }

    /// <summary>
    /// 料号行
    /// </summary>
    public class DimensionValue
    {
        public string Code { get; set; }
    }

    /// <summary>
    /// 批量零部件 事件处理
    /// </summary>
    public delegate void BatchBuildStepHandler(DimensionValue stepModel);
}
