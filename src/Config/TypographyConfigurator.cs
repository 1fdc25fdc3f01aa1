/*
 * Maps each script to the feature configuration registered for it. Registering one config files it
 * under every script it reports. A later registration for the same script replaces the earlier
 * one.
 */
using System.Collections.Generic;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Util;

namespace iText.Typography.Config {
    public class TypographyConfigurator {
        private IDictionary<UnicodeScript, IFeaturesConfig> featureConfigs = new Dictionary<UnicodeScript, IFeaturesConfig
            >();

        /// <summary>
        /// Returns this instance so registrations can be chained.
        /// </summary>
        public virtual TypographyConfigurator AddFeatureConfig(IFeaturesConfig featureConfig) {
            foreach (UnicodeScript script in featureConfig.GetScripts()) {
                featureConfigs.Put(script, featureConfig);
            }
            return this;
        }

        public virtual IFeaturesConfig GetFeatureConfig(UnicodeScript? script) {
            return featureConfigs.Get(EnumUtil.ThrowIfNull(script));
        }

        /// <summary>
        /// Returns a read-only copy of the current script keys, so later registrations do not
        /// change it.
        /// </summary>
        public virtual ICollection<UnicodeScript> GetConfiguredScripts() {
            return JavaCollectionsUtil.UnmodifiableSet(new HashSet<UnicodeScript>(featureConfigs.Keys));
        }
    }
}
