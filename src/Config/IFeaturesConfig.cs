/*
 * Exposes a configuration as a collection of Unicode scripts plus a list of feature names.
 */
using System;
using System.Collections.Generic;
using iText.Commons.Utils;

namespace iText.Typography.Config {
    /// <summary>Provides configuration features.</summary>
    public interface IFeaturesConfig {
        ICollection<UnicodeScript> GetScripts();

        IList<String> ListFeatures();
    }
}
