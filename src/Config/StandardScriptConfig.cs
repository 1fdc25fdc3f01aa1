/*
 * Feature configuration for a fixed set of scripts, built through chainable setters that each
 * return the same instance. Six built-in feature switches and two ordered sets of custom names are
 * combined by ListFeatures into a single ordered list. By default only mark and mkmk are on.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using iText.Commons;
using iText.Commons.Internal.Runtime;
using iText.Commons.Utils;
using iText.IO.Util;

namespace iText.Typography.Config {
    public class StandardScriptConfig : IFeaturesConfig {
        /// <summary>
        /// Scripts outside this list are still accepted by the constructor, but each one logs an
        /// error.
        /// </summary>
        public static readonly ICollection<UnicodeScript> STANDARD_SCRIPTS = JavaUtil.ArraysAsList(UnicodeScript.
            COMMON, UnicodeScript.INHERITED, UnicodeScript.ARABIC, UnicodeScript.ARMENIAN, UnicodeScript.BENGALI
            , UnicodeScript.CYRILLIC, UnicodeScript.DEVANAGARI, UnicodeScript.GEORGIAN, UnicodeScript.GREEK
            , UnicodeScript.GUJARATI, UnicodeScript.GURMUKHI, UnicodeScript.HANGUL, UnicodeScript.HEBREW, UnicodeScript
            .HIRAGANA, UnicodeScript.KANNADA, UnicodeScript.KATAKANA, UnicodeScript.LAO, UnicodeScript.LATIN, UnicodeScript
            .MALAYALAM, UnicodeScript.ORIYA, UnicodeScript.TAMIL, UnicodeScript.TELUGU, UnicodeScript.THAI);

        /// <summary>
        /// Read-only copy made in the constructor, so later changes to the caller's collection do
        /// not affect it.
        /// </summary>
        private readonly ICollection<UnicodeScript> scripts;

        /// <summary>
        /// Insertion-ordered sets: adding a name that is already present leaves the order unchanged
        /// and creates no duplicate.
        /// </summary>
        private readonly ICollection<String> preCustomFeatures = new LinkedHashSet<String>();

        private readonly ICollection<String> postCustomFeatures = new LinkedHashSet<String>();

        private bool ccmp;

        private bool liga;

        private bool dist;

        private bool kern;

        /// <summary>
        /// Only mark and mkmk start enabled; ccmp, liga, dist and kern stay false until their
        /// setters are called.
        /// </summary>
        private bool mark = true;

        private bool mkmk = true;

        public StandardScriptConfig(ICollection<UnicodeScript> scripts) {
            this.scripts = JavaCollectionsUtil.UnmodifiableSet(new HashSet<UnicodeScript>(scripts));
            // Iterates the caller's collection rather than the copy. A non-standard script logs an
            // error and is still kept.
            foreach (UnicodeScript standardScript in scripts) {
                if (!STANDARD_SCRIPTS.Contains(EnumUtil.ThrowIfNull(standardScript))) {
                    ITextLogManager.GetLogger(typeof(StandardScriptConfig)).LogError("StandardScriptConfig class is designed for only standard scripts, otherwise it might be incompatible."
                        );
                }
            }
        }

        public virtual ICollection<UnicodeScript> GetScripts() {
            return scripts;
        }

        public virtual StandardScriptConfig SetLigaturesApplying(bool enabled) {
            this.liga = enabled;
            return this;
        }

        public virtual StandardScriptConfig SetCharacterCompositionDecompositionSubstitution(bool enabled) {
            this.ccmp = enabled;
            return this;
        }

        public virtual StandardScriptConfig SetKerningFeature(bool enabled) {
            this.kern = enabled;
            return this;
        }

        public virtual StandardScriptConfig SetDistancesAdjustment(bool enabled) {
            this.dist = enabled;
            return this;
        }

        public virtual StandardScriptConfig SetMarkToBasePositioning(bool enabled) {
            this.mark = enabled;
            return this;
        }

        public virtual StandardScriptConfig SetMarkToMarkPositioning(bool enabled) {
            this.mkmk = enabled;
            return this;
        }

        /// <summary>
        /// A name can sit in both the prepended and the appended sets at once, and would then
        /// appear twice in ListFeatures.
        /// </summary>
        public virtual StandardScriptConfig AppendCustomFeature(String feature) {
            postCustomFeatures.Add(feature);
            return this;
        }

        public virtual StandardScriptConfig PrependCustomFeature(String feature) {
            preCustomFeatures.Add(feature);
            return this;
        }

        /// <summary>
        /// Drops the name from both custom sets; absent names are ignored.
        /// </summary>
        public virtual StandardScriptConfig RemoveCustomFeature(String feature) {
            preCustomFeatures.Remove(feature);
            postCustomFeatures.Remove(feature);
            return this;
        }

        /// <summary>
        /// Output order: prepended names, then ccmp, liga, dist, kern, mark, mkmk where enabled,
        /// then appended names. For example, defaults plus PrependCustomFeature("smcp") and
        /// AppendCustomFeature("salt") give [smcp, mark, mkmk, salt].
        /// </summary>
        public virtual IList<String> ListFeatures() {
            // Only an initial capacity hint; it does not limit how many features are added.
            int systemFeaturesSize = 7;
            IList<String> features = new List<String>(this.preCustomFeatures.Count + systemFeaturesSize + this.postCustomFeatures
                .Count);
            CommonsRuntime.AddAll(features, this.preCustomFeatures);
            if (ccmp) {
                features.Add("ccmp");
            }
            if (liga) {
                features.Add("liga");
            }
            if (dist) {
                features.Add("dist");
            }
            if (kern) {
                features.Add("kern");
            }
            if (mark) {
                features.Add("mark");
            }
            if (mkmk) {
                features.Add("mkmk");
            }
            CommonsRuntime.AddAll(features, this.postCustomFeatures);
            return JavaCollectionsUtil.UnmodifiableList(features);
        }
    }
}
