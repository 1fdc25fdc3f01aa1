/*
 * Holds seven fixed per-script settings read during Indic shaping. Each script is a nested
 * subclass that only passes constants to the protected constructor, and the fields are readonly,
 * so a config never changes after creation. GetConfig picks the subclass from a UnicodeScript and
 * creates a new instance on each call. A null script, or any script without a case, raises
 * ArgumentException.
 */
using System;
using iText.Commons.Utils;
using static iText.Typography.Ordering.Indic.BasePosition;
using static iText.Typography.Ordering.Indic.BlwfMode;
using static iText.Typography.Ordering.PrefLen;
using static iText.Typography.Ordering.RephMode;
using static iText.Typography.Ordering.RephPosition;

namespace iText.Typography.Ordering.Indic
{
    public abstract class IndicConfig
    {
        /// <summary>
        /// All eleven configs pass PREF_LEN_2, and all but Khmer pass BASE_POS_LAST or
        /// BASE_POS_LAST_SINHALA.
        /// </summary>
        public class DevanagariConfig : IndicConfig
        {
            public DevanagariConfig()
                : base(true, 0x94D, BASE_POS_LAST, REPH_POS_BEFORE_POST, REPH_MODE_IMPLICIT, BLWF_MODE_PRE_AND_POST, PREF_LEN_2)
            {
            }
        }

        public class TamilConfig : IndicConfig
        {
            public TamilConfig()
                : base(true, 0xbcd, BASE_POS_LAST, REPH_POS_AFTER_POST, REPH_MODE_IMPLICIT, BLWF_MODE_PRE_AND_POST, PREF_LEN_2)
            {
            }
        }

        public class GurmukhiConfig : IndicConfig
        {
            public GurmukhiConfig()
                : base(true, 0xa4d, BASE_POS_LAST, REPH_POS_BEFORE_SUB, REPH_MODE_IMPLICIT, BLWF_MODE_PRE_AND_POST, PREF_LEN_2)
            {
            }
        }

        public class KannadaConfig : IndicConfig
        {
            /// <summary>
            /// Kannada and Telugu are the only configs with BLWF_MODE_POST_ONLY; every other one
            /// uses BLWF_MODE_PRE_AND_POST.
            /// </summary>
            public KannadaConfig()
                : base(true, 0xccd, BASE_POS_LAST, REPH_POS_AFTER_POST, REPH_MODE_IMPLICIT, BLWF_MODE_POST_ONLY, PREF_LEN_2)
            {
            }
        }

        public class OdiaConfig : IndicConfig
        {
            public OdiaConfig()
                : base(true, 0xb4d, BASE_POS_LAST, REPH_POS_AFTER_MAIN, REPH_MODE_IMPLICIT, BLWF_MODE_PRE_AND_POST, PREF_LEN_2)
            {
            }
        }

        public class BengaliConfig : IndicConfig
        {
            public BengaliConfig()
                : base(true, 0x9CD, BASE_POS_LAST, REPH_POS_AFTER_SUB, REPH_MODE_IMPLICIT, BLWF_MODE_PRE_AND_POST, PREF_LEN_2)
            {
            }
        }

        public class MalayalamConfig : IndicConfig
        {
            /// <summary>
            /// This is the only config with REPH_MODE_LOG_REPHA.
            /// </summary>
            public MalayalamConfig()
                : base(true, 0xd4d, BASE_POS_LAST, REPH_POS_AFTER_MAIN, REPH_MODE_LOG_REPHA, BLWF_MODE_PRE_AND_POST, PREF_LEN_2)
            {
            }
        }

        public class SinhalaConfig : IndicConfig
        {
            /// <summary>
            /// Sinhala and Khmer are the only configs with hasOldSpec false. Sinhala alone uses
            /// BASE_POS_LAST_SINHALA, and it shares REPH_MODE_EXPLICIT with Telugu.
            /// </summary>
            public SinhalaConfig()
                : base(false, 0xdca, BASE_POS_LAST_SINHALA, REPH_POS_AFTER_POST, REPH_MODE_EXPLICIT, BLWF_MODE_PRE_AND_POST, PREF_LEN_2)
            {
            }
        }

        public class TeluguConfig : IndicConfig
        {
            public TeluguConfig()
                : base(true, 0xC4D, BASE_POS_LAST, REPH_POS_AFTER_POST, REPH_MODE_EXPLICIT, BLWF_MODE_POST_ONLY, PREF_LEN_2)
            {
            }
        }

        public class GujaratiConfig : IndicConfig
        {
            public GujaratiConfig()
                : base(true, 0xacd, BASE_POS_LAST, REPH_POS_BEFORE_POST, REPH_MODE_IMPLICIT, BLWF_MODE_PRE_AND_POST, PREF_LEN_2)
            {
            }
        }

        public class KhmerConfig : IndicConfig
        {
            /// <summary>
            /// Khmer is the only script here with BASE_POS_FIRST and REPH_POS_DONT_CARE.
            /// </summary>
            public KhmerConfig()
                : base(false, 0x17D2, BASE_POS_FIRST, REPH_POS_DONT_CARE, REPH_MODE_VIS_REPHA, BLWF_MODE_PRE_AND_POST, PREF_LEN_2)
            {
            }
        }

        protected internal readonly bool hasOldSpec;

        /// <summary>
        /// Stored as an int code point. In every config it lies inside that script's IndicCategory
        /// half-block, for example 0x94D in 0x900 to 0x97F and 0x17D2 in 0x1780 to 0x17FF.
        /// </summary>
        protected internal readonly int virama;

        /// <summary>
        /// This field and the next four hold the statically imported BasePosition, RephPosition,
        /// RephMode, BlwfMode and PrefLen values as plain ints.
        /// </summary>
        protected internal readonly int basePosition;

        protected internal readonly int rephPosition;

        protected internal readonly int rephMode;

        protected internal readonly int blwfMode;

        protected internal readonly int prefLen;

        // Constructors
        protected internal IndicConfig(bool hasOldSpec, int virama, int basePosition, int rephPosition, int rephMode
            , int blwfMode, int prefLen)
        {
            this.hasOldSpec = hasOldSpec;
            this.virama = virama;
            this.basePosition = basePosition;
            this.rephPosition = rephPosition;
            this.rephMode = rephMode;
            this.blwfMode = blwfMode;
            this.prefLen = prefLen;
        }

        // Methods
        public static IndicConfig GetConfig(UnicodeScript? unicodeScript)
        {
            // A null script skips the switch and reaches the exception below.
            if (unicodeScript != null)
            {
                // Each case builds a new instance; no config is cached or shared between calls.
                switch ((UnicodeScript) unicodeScript)
                {
                    case UnicodeScript.DEVANAGARI:
                    {
                        return new IndicConfig.DevanagariConfig();
                    }

                    case UnicodeScript.TAMIL:
                    {
                        return new IndicConfig.TamilConfig();
                    }

                    case UnicodeScript.GURMUKHI:
                    {
                        return new IndicConfig.GurmukhiConfig();
                    }

                    case UnicodeScript.KANNADA:
                    {
                        return new IndicConfig.KannadaConfig();
                    }

                    case UnicodeScript.KHMER:
                    {
                        return new IndicConfig.KhmerConfig();
                    }

                    case UnicodeScript.ORIYA:
                    {
                        return new IndicConfig.OdiaConfig();
                    }

                    case UnicodeScript.BENGALI:
                    {
                        return new IndicConfig.BengaliConfig();
                    }

                    case UnicodeScript.MALAYALAM:
                    {
                        return new IndicConfig.MalayalamConfig();
                    }

                    case UnicodeScript.GUJARATI:
                    {
                        return new IndicConfig.GujaratiConfig();
                    }

                    case UnicodeScript.TELUGU:
                    {
                        return new IndicConfig.TeluguConfig();
                    }

                    case UnicodeScript.SINHALA:
                    {
                        return new IndicConfig.SinhalaConfig();
                    }
                }
            }

            // Reached for null and for every script without a case above, such as any non-Indic
            // script.
            throw new ArgumentException(MessageFormatUtil.Format("Config was not found for {0}", unicodeScript));
        }

        /// <summary>
        /// The getters are virtual and just return the readonly fields set by the constructor.
        /// </summary>
        public virtual bool HasOldSpec()
        {
            return hasOldSpec;
        }

        public virtual int GetBasePosition()
        {
            return basePosition;
        }

        public virtual int GetRephPosition()
        {
            return rephPosition;
        }

        public virtual int GetRephMode()
        {
            return rephMode;
        }

        public virtual int GetBlwfMode()
        {
            return blwfMode;
        }

        public virtual int GetPrefLen()
        {
            return prefLen;
        }

        public virtual int GetVirama()
        {
            return virama;
        }
    }
}
