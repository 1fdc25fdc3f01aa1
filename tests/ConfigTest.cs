/*
 * Checks how script configs build their ordered feature lists and how TypographyConfigurator picks
 * a config for a script. When two configs cover the same script, the one added last wins.
 */
using System;
using System.Collections.Generic;
using iText.Commons.Utils;
using iText.Typography.Config;
using Xunit;

namespace iText.Typography {
    public class ConfigTest {
        [Fact]
        public void StandardConfigListsPrependedTogglesThenAppendedFeatures() {
            StandardScriptConfig config = new LatinScriptConfig();
            // A fresh Latin config turns on only mark and mkmk.
            Assert.Equal(new[] { "mark", "mkmk" }, config.ListFeatures());
            config.PrependCustomFeature("smcp").PrependCustomFeature("c2sc").AppendCustomFeature("salt")
                .AppendCustomFeature("smcp").SetCharacterCompositionDecompositionSubstitution(true)
                .SetLigaturesApplying(true).SetDistancesAdjustment(true).SetKerningFeature(true)
                .SetMarkToBasePositioning(false);
            // Prepended features come first in call order, then the enabled built-in toggles in a
            // fixed order, then the appended features. smcp appears twice because the prepend and
            // append lists each keep their own entry.
            Assert.Equal(new[] { "smcp", "c2sc", "ccmp", "liga", "dist", "kern", "mkmk", "salt", "smcp" },
                config.ListFeatures());
            // RemoveCustomFeature takes smcp out of both the prepended and the appended lists.
            config.RemoveCustomFeature("smcp").SetMarkToMarkPositioning(false);
            Assert.Equal(new[] { "c2sc", "ccmp", "liga", "dist", "kern", "salt" }, config.ListFeatures());
            // ListFeatures returns a read-only list.
            Assert.Throws<NotSupportedException>(() => config.ListFeatures().Add("x"));
        }

        [Fact]
        public void ALaterConfigWinsForTheScriptsItShares() {
            IFeaturesConfig latin = new LatinScriptConfig();
            IFeaturesConfig advanced = new AdvancedScriptsConfig(new List<UnicodeScript> { UnicodeScript.LATIN,
                UnicodeScript.GREEK });
            TypographyConfigurator configurator = new TypographyConfigurator().AddFeatureConfig(latin)
                .AddFeatureConfig(advanced);
            // Both configs cover Latin, so the one added later is returned.
            Assert.Same(advanced, configurator.GetFeatureConfig(UnicodeScript.LATIN));
            Assert.Null(configurator.GetFeatureConfig(UnicodeScript.ARABIC));
            // A null script throws instead of returning null.
            Assert.Throws<ArgumentNullException>(() => configurator.GetFeatureConfig(null));
            // An advanced config built from another config lists the same features.
            Assert.Equal(new[] { "mark", "mkmk" }, new AdvancedScriptsConfig(latin).ListFeatures());
        }
    }
}
