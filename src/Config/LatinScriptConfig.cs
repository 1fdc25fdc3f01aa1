/*
 * A standard script configuration fixed to the single Latin script.
 */
using iText.Commons.Utils;

namespace iText.Typography.Config {
    public class LatinScriptConfig : StandardScriptConfig {
        public LatinScriptConfig()
            : base(iText.Commons.Utils.JavaCollectionsUtil.Singleton(UnicodeScript.LATIN)) {
        }
    }
}
