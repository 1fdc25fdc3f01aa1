/*
 * Serves as the entry point for shaping a glyph run. It resolves the OpenType script tags for the
 * script and extracts the font's lookups into an insertion-ordered dictionary. It then either
 * applies a configured feature list or dispatches to a script-specific shaper. Separate helpers
 * apply pair kerning from the font program and GSUB liga lookups, and report the scripts supported
 * with or without a configurator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iText.Commons.Actions.Contexts;
using iText.Commons.Actions.Sequence;
using iText.Commons.Utils;
using iText.IO.Font;
using iText.IO.Font.Otf;
using iText.IO.Util;
using iText.Layout.Renderer.Typography;
using iText.Typography.Config;

namespace iText.Typography.Shaping {
    /// <summary>Helper class for shaping.</summary>
    internal sealed class Shaper {
        /// <summary>
        /// Private constructor; all members are static.
        /// </summary>
        private Shaper() {
        }

        internal static bool ApplyOtfScript(TrueTypeFont font, GlyphLine glyphLine, UnicodeScript? script, TypographyConfigurator
             configurator) {
            // LinkedDictionary keeps insertion order, so feature iteration follows the order in
            // which the font's features were extracted.
            IDictionary<String, IList<OpenTableLookup>> features = new LinkedDictionary<String, IList<OpenTableLookup>>
                ();
            ICollection<String> otfScriptTags = GetOtfScriptTags(script);
            // The returned tag is the script tag the features came from; the Indic shaper needs it
            // to decide old-spec handling.
            String otfScriptTag = font.ExtractFeatures(otfScriptTags, features);
            IFeaturesConfig featuresConfig = script == null ? null : configurator.GetFeatureConfig(script);
            // A configured feature list takes precedence over the built-in per-script dispatch
            // below and is applied in the configured order.
            if (featuresConfig != null) {
                //If font-related properties of inherited style ared different then container-related properties, different script can be passed
                //That's why applying features in given order may help.
                return Feature.ApplyFeaturesInOrder(glyphLine, features, featuresConfig.ListFeatures(), false);
            }
            // A null script, or any script without a case below, falls through and returns false
            // with the line unchanged.
            bool changed = false;
            if (script != null) {
                switch (script) {
                    case UnicodeScript.ARABIC: {
                        changed = ArabicScriptShaper.ApplyArabicScript(font, glyphLine, features);
                        break;
                    }

                    case UnicodeScript.GREEK:
                    case UnicodeScript.CYRILLIC:
                    case UnicodeScript.LATIN:
                    case UnicodeScript.ARMENIAN:
                    case UnicodeScript.GEORGIAN:
                    case UnicodeScript.OGHAM:
                    case UnicodeScript.RUNIC: {
                        // These alphabetic scripts get only mark and then mkmk positioning, with
                        // no substitution.
                        List<String> mark = new List<String>(JavaUtil.ArraysAsList("mark", "mkmk"));
                        changed = Feature.ApplyFeaturesInOrder(glyphLine, features, mark, true);
                        break;
                    }

                    case UnicodeScript.DEVANAGARI:
                    case UnicodeScript.BENGALI:
                    case UnicodeScript.GURMUKHI:
                    case UnicodeScript.GUJARATI:
                    case UnicodeScript.ORIYA:
                    case UnicodeScript.TAMIL:
                    case UnicodeScript.TELUGU:
                    case UnicodeScript.KANNADA:
                    case UnicodeScript.MALAYALAM:
                    case UnicodeScript.SINHALA:
                    case UnicodeScript.KHMER: {
                        changed = IndicScriptShaper.ApplyIndicScript(font, glyphLine, script, otfScriptTag, features);
                        break;
                    }

                    case UnicodeScript.HEBREW: {
                        changed = Feature.ApplyFeaturesInOrder(glyphLine, features, JavaCollectionsUtil.SingletonList("mark"), 
                            true);
                        break;
                    }

                    case UnicodeScript.MYANMAR: {
                        bool isMymr = false;
                        // If the script's own tags yield no features, the "mymr" tag is tried, and
                        // the simpler single-cluster mode is used even if that extraction also
                        // finds nothing.
                        if (CollectionUtil.IsEmpty(features)) {
                            font.ExtractFeatures(JavaCollectionsUtil.SingletonList("mymr"), features);
                            isMymr = true;
                        }
                        changed = MyanmarScriptShaper.ApplyMyanmarScript(glyphLine, features, isMymr, font);
                        break;
                    }

                    case UnicodeScript.THAI: {
                        changed = ThaiScriptShaper.ApplyThaiScript(font, glyphLine, features);
                        break;
                    }

                    case UnicodeScript.TIBETAN: {
                        changed = TibetanScriptShaper.ApplyTibetanScript(glyphLine, features);
                        break;
                    }
                }
            }
            return changed;
        }

        internal static ICollection<UnicodeScript> GetSupportedScripts() {
            return ScriptInfo.GetSupportedScripts();
        }

        internal static ICollection<UnicodeScript> GetSupportedScripts(TypographyConfigurator configurator) {
            // The union of built-in and configured scripts, returned read-only so callers cannot
            // add to it.
            ISet<UnicodeScript> supportedScripts = new HashSet<UnicodeScript>(GetSupportedScripts());
            JavaCollectionsUtil.AddAll(supportedScripts, configurator.GetConfiguredScripts());
            return JavaCollectionsUtil.UnmodifiableSet(supportedScripts);
        }

        internal static bool ApplyKerning(FontProgram fontProgram, GlyphLine text, SequenceId id, IMetaInfo metaInfo
            ) {
            // Each adjacent pair (i-1, i) is queried, and a nonzero value replaces the left glyph
            // with a new Glyph built from it and that value. For A V A, pairs (A,V) and (V,A) are
            // checked; a one-glyph line skips the loop.
            bool changed = false;
            if (text.Size() > 0 && fontProgram != null) {
                for (int i = 1; i < text.Size(); i++) {
                    int kerning = fontProgram.GetKerning(text.Get(i - 1), text.Get(i));
                    if (kerning != 0) {
                        text.Set(i - 1, new Glyph(text.Get(i - 1), kerning, 0));
                        changed = true;
                    }
                }
            }
            return changed;
        }

        internal static bool ApplyLigaFeature(TrueTypeFont font, GlyphLine glyphLine, UnicodeScript? script) {
            // When the script has tags, the first tag with a GSUB language record supplies the
            // liga features. With no tags, liga records from the whole GSUB are used. The result
            // is false when there is no GSUB, no matching language record, or no liga record.
            ICollection<String> otfScriptTags = GetOtfScriptTags(script);
            GlyphSubstitutionTableReader gsub = font.GetGsubTable();
            if (gsub != null) {
                IList<FeatureRecord> featureRecords = new List<FeatureRecord>();
                if (otfScriptTags != null) {
                    LanguageRecord lang = null;
                    foreach (String otfScriptTag in otfScriptTags) {
                        lang = gsub.GetLanguageRecord(otfScriptTag);
                        if (lang != null) {
                            break;
                        }
                    }
                    // A script whose tags are all absent from GSUB stops here; it does not fall
                    // back to searching every feature record.
                    if (lang == null) {
                        return false;
                    }
                    foreach (int feature in lang.GetFeatures()) {
                        FeatureRecord fr = gsub.GetFeatureRecords()[feature];
                        if (fr.GetTag().Equals("liga")) {
                            featureRecords.Add(fr);
                        }
                    }
                }
                else {
                    foreach (FeatureRecord fr in gsub.GetFeatureRecords()) {
                        if (fr.GetTag().Equals("liga")) {
                            featureRecords.Add(fr);
                        }
                    }
                }
                if (!CollectionUtil.IsEmpty(featureRecords)) {
                    bool changed = false;
                    if (glyphLine != null) {
                        foreach (OpenTableLookup lookup in gsub.GetLookups(featureRecords.ToArray())) {
                            if (lookup != null && lookup.TransformLine(glyphLine)) {
                                changed = true;
                            }
                            // Resetting the index after each lookup lets the next lookup scan the
                            // line from the start.
                            glyphLine.SetIdx(0);
                        }
                    }
                    return changed;
                }
            }
            return false;
        }

        // scriptTag
        private static ICollection<String> GetOtfScriptTags(UnicodeScript? script) {
            // Returns null for a null script or one with no ScriptRequirements, which callers
            // treat as no tag restriction.
            if (script != null) {
                ScriptRequirements scriptRequirements = ScriptInfo.GetRequirements((UnicodeScript)script);
                if (scriptRequirements != null) {
                    return scriptRequirements.GetOtfScriptNames();
                }
            }
            return null;
        }
    }
}
