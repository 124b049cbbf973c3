// Stand-in for the selection server: answers ProdLib's online calls with its offline answers.
using Galrarix.Api;
using Galrarix.Json;
using System;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Galrarix.Stubs
{
    public class LectotypeServer
    {
        // A failure leaves Data out: null can't be read as an int.
        private static readonly JsonSerializerOptions replyOptions = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

        public static void Main(string[] args)
        {
            ProdLib.LocalProdPath = args[1];
            Start(args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// 在 prefix 上开始监听
        /// </summary>
        public static void Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    var result = new MethodResult<object> { State = 1 };
                    try
                    {
                        result.Data = Answer(context.Request);
                    }
                    catch (Exception e)
                    {
                        result.State = 0;
                        result.ErrorMessage = e.Message;
                    }
                    JsonSerializer.Serialize(context.Response.OutputStream, result, replyOptions);
                    context.Response.Close();
                }
            });
        }

        private static object Answer(HttpListenerRequest request)
        {
            var prodid = request.QueryString["prodid"];
            ConfigEntity Body() => JsonSerializer.Deserialize<ConfigEntity>(request.InputStream, JsonSerializerOptions.Web);
            // Routes on the whole path, as the server does.
            return request.Url.AbsolutePath.ToLowerInvariant().Replace("/api/lectotype/", "") switch
            {
                "getbuyparams" => ProdLib.GetBuyParams(prodid, true),
                "getproductversion" => ProdLib.GetProductVersion(prodid, true),
                "getdbversion" => ProdLib.GetDbVersion(prodid, true),
                "filterbuyparams" => ProdLib.FilterBuyParams(Body(), true),
                "buildfeaturemodel" => ProdLib.BuildFeatureModel(Body(), true),
                "buildstepmodel" => ProdLib.BuildStepModel(Body(), true),
                _ => throw new Exception(request.Url.AbsolutePath)
            };
        }
    }
}
