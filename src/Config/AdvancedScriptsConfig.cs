/*
 * Feature configuration for advanced scripts, holding a script collection and a mutable feature
 * list.
 */
using System;
using System.Collections.Generic;
using iText.Commons.Utils;

namespace iText.Typography.Config {
    public class AdvancedScriptsConfig : IFeaturesConfig {
        private readonly ICollection<UnicodeScript> scripts;

        private readonly IList<String> featuresList;

        /// <summary>
        /// Reuses the other config's script collection as returned and copies its current feature
        /// list, so later changes to that config's features are not seen here.
        /// </summary>
        public AdvancedScriptsConfig(IFeaturesConfig featureConfig) {
            scripts = featureConfig.GetScripts();
            featuresList = new List<String>(featureConfig.ListFeatures());
        }

        /// <summary>
        /// Stores the script collection as given and starts with no features.
        /// </summary>
        public AdvancedScriptsConfig(ICollection<UnicodeScript> scripts) {
            this.scripts = scripts;
            featuresList = new List<String>();
        }

        public virtual ICollection<UnicodeScript> GetScripts() {
            return scripts;
        }

        /// <summary>
        /// Returns a read-only snapshot; later edits through GetFeaturesList are not reflected in
        /// it.
        /// </summary>
        public virtual IList<String> ListFeatures() {
            return JavaCollectionsUtil.UnmodifiableList(new List<String>(featuresList));
        }

        /// <summary>
        /// Returns the live list, so callers can add or remove features in place.
        /// </summary>
        public virtual IList<String> GetFeaturesList() {
            return featuresList;
        }
    }
}
