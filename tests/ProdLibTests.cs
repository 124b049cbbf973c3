/*
 * Runs each ProdLib call against catalogue.json both offline and through the stub server, which
 * the static constructor starts in-process on a fixed local port. The tests check that both paths
 * give the same answers.
 */
using Galrarix.Api;
using Galrarix.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Galrarix.Tests
{
    public class ProdLibTests
    {
        static ProdLibTests()
        {
            ProdLib.LocalProdPath = "catalogue.json";
            ProdLib.DownServerApiUrl = "http://127.0.0.1:47311/";
            Stubs.LectotypeServer.Start(ProdLib.DownServerApiUrl);
        }

        private static ConfigEntity Choice(params string[] pairs)
        {
            // The key is everything but the last two characters and the value is the last
            // character, so Choice("Size=S") gives Size=S; only one-letter values fit.
            return new ConfigEntity { ProdID = "P100", Params = pairs.ToDictionary(p => p[..^2], p => p[^1..]) };
        }

        [Theory, InlineData(true), InlineData(false)]
        public void GetsVersionsAndBuyParams(bool isOffline)
        {
            Assert.Equal(3, ProdLib.GetProductVersion("P100", isOffline));
            Assert.Equal(12, ProdLib.GetDbVersion("P100", isOffline));
            var buy = ProdLib.GetBuyParams("P100", isOffline).Params;
            Assert.Equal(new[] { "R", "B" }, buy["Color"]);
            Assert.Equal(new[] { "S", "L" }, buy["Size"]);
        }

        [Theory, InlineData(true), InlineData(false)]
        public void FiltersByTheOtherChoices(bool isOffline)
        {
            var open = ProdLib.FilterBuyParams(Choice("Color=B", "Size=S"), isOffline).Params;
            // Color is filtered by Size=S and Size by Color=B, so each parameter ignores its own
            // choice.
            Assert.Equal(new[] { "R", "B" }, open["Color"]);
            Assert.Equal(new[] { "S" }, open["Size"]);
        }

        [Theory, InlineData(true), InlineData(false)]
        public void BuildsFeatureAndStepRows(bool isOffline)
        {
            Assert.Equal("P100-R", ProdLib.BuildFeatureModel(Choice("Color=R", "Size=L"), isOffline).Code);
            Assert.Equal("P100-R-L", ProdLib.BuildStepModel(Choice("Color=R", "Size=L"), isOffline).Code);
        }

        [Fact]
        public void BatchEventRaisesEveryStepRow()
        {
            var codes = new List<string>();
            // The event is static, so this handler stays subscribed after the test.
            ProdLib.BatchBuildStepEvent += row => codes.Add(row.Code);
            ProdLib.RaiseBatchBuildStepEvent("P100");
            Assert.Equal(new[] { "P100-R-S", "P100-R-L", "P100-B-S" }, codes);
        }

        [Theory, InlineData(true), InlineData(false)]
        public void FailuresReachTheCaller(bool isOffline)
        {
            Assert.Contains("P999", Assert.Throws<Exception>(() => ProdLib.GetDbVersion("P999", isOffline)).Message);
            // Both parameters are given, but the test expects no model to have this pair.
            Assert.Throws<Exception>(() => ProdLib.BuildStepModel(Choice("Color=B", "Size=L"), isOffline));
            // A choice without Size cannot equal any two-parameter model's count.
            Assert.Throws<Exception>(() => ProdLib.BuildFeatureModel(Choice("Color=R"), isOffline));
        }
    }
}
