/*
 * Serves product-selection queries either through Dl.ConfigService and Dl.Config or through a
 * remote web API, chosen per call by the isOffline flag. Online calls append relative "api/..."
 * paths straight onto DownServerApiUrl, so that value must be set, ending in a slash, before any
 * online call. Remote replies come wrapped in MethodResult: State 0 becomes an Exception carrying
 * ErrorMessage, and any other State returns Data. Offline calls that need a ConfigService open one
 * for the product id and dispose it after the result is produced.
 */
using Galrarix.Json;
using System;

namespace Galrarix.Api
{
    /// <summary>
    /// 选型库接口
    /// </summary>
    public class ProdLib
    {
        /// <summary>
        /// 服务器api路径
        /// </summary>
        public static string DownServerApiUrl
        { get; set; }

        /// <summary>
        /// 本地选型库文件路径
        /// </summary>
        public static string LocalProdPath
        {
            // No field of its own: reads and writes the static Dl.Config.FilePath, so a change
            // here applies to every later offline call in the process.
            get { return Galrarix.Dl.Config.FilePath; }
            set { Galrarix.Dl.Config.FilePath = value; }
        }

        /// <summary>
        /// 获取产品参数（购买参数）
        /// </summary>
        public static ProductParams GetBuyParams(string prodid, bool isOffline = false)
        {
            // The flag alone picks the route; there is no fallback to the other route when one
            // fails.
            if (isOffline)
            {
                // Returning inside the using still disposes the service, but only after
                // GetBuyParams has produced its value.
                using (var configService = new Dl.ConfigService(prodid, false, true))
                    return configService.GetBuyParams();

            }
            else
            {
                // The product id goes in the query string of a GET, while the ConfigEntity methods
                // below send config as a POST body.
                var methodResult = Galrarix.Net.WebAPI.Get<MethodResult<ProductParams>>($"{DownServerApiUrl}api/lectotype/GetBuyParams?prodid={prodid}");
                // Only State 0 counts as failure, so a reply with State 2 would still return Data.
                if (methodResult.State == 0)
                    throw new Exception(methodResult.ErrorMessage);
                return methodResult.Data;
            }
        }
        /// <summary>
        /// 参数过滤
        /// </summary>
        /// <param name="config">选型参数</param>
        public static FilterBuyParams FilterBuyParams(ConfigEntity config, bool isOffline = false)
        {
            if (isOffline)
            {
                // The service is opened with config.ProdID, so config must not be null on either
                // route.
                using (var configService = new Dl.ConfigService(config.ProdID, false, true))
                    return configService.FilterBuyParams(config, false);
            }
            else
            {
                var methodResult = Galrarix.Net.WebAPI.Post<MethodResult<FilterBuyParams>>(DownServerApiUrl + "api/lectotype/FilterBuyParams", config);
                if (methodResult.State == 0)
                    throw new Exception(methodResult.ErrorMessage);
                return methodResult.Data;
            }
        }
        /// <summary>
        /// 生成特征级料号行
        /// </summary>
        /// <returns>特征级料号行</returns>
        public static DimensionValue BuildFeatureModel(ConfigEntity config, bool isOffline = false)
        {
            if (isOffline)
            {
                using (var configService = new Dl.ConfigService(config.ProdID, false, true))
                    return configService.BuildFeatureModel(config);
            }
            else
            {
                var methodResult = Galrarix.Net.WebAPI.Post<MethodResult<DimensionValue>>($"{DownServerApiUrl}api/lectotype/BuildFeatureModel", config);
                // Failure surfaces as a plain Exception whose message is the server's ErrorMessage
                // text.
                if (methodResult.State == 0)
                    throw new Exception(methodResult.ErrorMessage);
                return methodResult.Data;
            }
        }
        /// <summary>
        /// 生成零组件级料号行
        /// </summary>
        /// <returns>零组件级料号行</returns>
        public static DimensionValue BuildStepModel(ConfigEntity config, bool isOffline = false)
        {
            if (isOffline)
            {
                using (var configService = new Dl.ConfigService(config.ProdID, false, true))
                    return configService.BuildStepModel(config);
            }
            else
            {
                var methodResult = Galrarix.Net.WebAPI.Post<MethodResult<DimensionValue>>($"{DownServerApiUrl}api/lectotype/BuildStepModel", config);
                if (methodResult.State == 0)
                    throw new Exception(methodResult.ErrorMessage);
                // On success, Data is returned as deserialized, with no further checks.
                return methodResult.Data;
            }
        }
        /// <summary>
        /// 获取选型库版本
        /// </summary>
        /// <returns>选型库版本号</returns>
        public static int GetProductVersion(string prodid, bool isOffline = false)
        {
            if (isOffline)
            {
                // Version lookups offline are static Dl.Config calls and open no ConfigService.
                return Dl.Config.GetProdVersion(prodid);
            }
            else
            {
                var methodResult = Galrarix.Net.WebAPI.Get<MethodResult<int>>($"{DownServerApiUrl}api/Lectotype/GetProductVersion?prodid={prodid}");
                if (methodResult.State == 0)
                    throw new Exception(methodResult.ErrorMessage);
                // For an int payload, a successful reply whose Data was not filled in returns 0.
                return methodResult.Data;
            }
        }
        /// <summary>
        /// 获取数据库版本
        /// </summary>
        /// <returns>数据库版本</returns>
        public static int GetDbVersion(string prodid, bool isOffline = false)
        {
            if (isOffline)
            {
                // The database version is read separately from the product version above, through
                // its own Dl.Config call.
                return Dl.Config.GetDbVersion(prodid);
            }
            else
            {
                var methodResult = Galrarix.Net.WebAPI.Get<MethodResult<int>>($"{DownServerApiUrl}api/Lectotype/GetDbVersion?prodid={prodid}");
                if (methodResult.State == 0)
                    throw new Exception(methodResult.ErrorMessage);
                return methodResult.Data;
            }
        }

        /// <summary>
        /// 批量零部件 事件
        /// </summary>
        public static event BatchBuildStepHandler BatchBuildStepEvent;

        /// <summary>
        /// 监听生成零组件级料号行 事件（离线模式）
        /// </summary>
        public static void RaiseBatchBuildStepEvent(string prodid)
        {
            // Always runs offline, whatever the caller's mode, and passes the event's current
            // subscribers, which may be none, to the service.
            using (var configService = new Dl.ConfigService(prodid, false, true))
                configService.RaiseBatchBuildStepEvent(BatchBuildStepEvent);
        }
    }
}
