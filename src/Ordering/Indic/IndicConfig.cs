using System;
using iText.Commons.Utils;

namespace iText.Typography.Ordering.Indic
{
    /// <summary>
    /// Per-script settings given positionally to the base constructor in the order hasOldSpec,
    /// virama, basePosition, rephPosition, rephMode, blwfMode, prefLen.
    /// </summary>
    public abstract class IndicConfig
    {
        public class DevanagariConfig : IndicConfig
        {
            public DevanagariConfig()
                : base(true, 0x94D, 2, 10, 0, 0, 2)
            {
            }
        }

        public class TamilConfig : IndicConfig
        {
            public TamilConfig()
                : base(true, 0xbcd, 2, 12, 0, 0, 2)
            {
            }
        }

        public class GurmukhiConfig : IndicConfig
        {
            public GurmukhiConfig()
                : base(true, 0xa4d, 2, 7, 0, 0, 2)
            {
            }
        }

        public class KannadaConfig : IndicConfig
        {
            public KannadaConfig()
                : base(true, 0xccd, 2, 12, 0, 1, 2)
            {
            }
        }

        public class OdiaConfig : IndicConfig
        {
            public OdiaConfig()
                : base(true, 0xb4d, 2, 5, 0, 0, 2)
            {
            }
        }

        public class BengaliConfig : IndicConfig
        {
            public BengaliConfig()
                : base(true, 0x9CD, 2, 9, 0, 0, 2)
            {
            }
        }

        public class MalayalamConfig : IndicConfig
        {
            public MalayalamConfig()
                : base(true, 0xd4d, 2, 5, 3, 0, 2)
            {
            }
        }

        public class SinhalaConfig : IndicConfig
        {
            public SinhalaConfig()
                : base(false, 0xdca, 1, 12, 1, 0, 2)
            {
            }
        }

        public class TeluguConfig : IndicConfig
        {
            public TeluguConfig()
                : base(true, 0xC4D, 2, 12, 1, 1, 2)
            {
            }
        }

        public class GujaratiConfig : IndicConfig
        {
            public GujaratiConfig()
                : base(true, 0xacd, 2, 10, 0, 0, 2)
            {
            }
        }

        public class KhmerConfig : IndicConfig
        {
            /// <summary>
            /// Khmer is the only script here with basePosition 0 and rephPosition 1.
            /// </summary>
            public KhmerConfig()
                : base(false, 0x17D2, 0, 1, 2, 0, 2)
            {
            }
        }

        protected internal readonly bool hasOldSpec;

        protected internal readonly int virama;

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
            // A null script and any script without a case both end in the exception below.
            if (unicodeScript != null)
            {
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

            // Every call returns a new config instance; callers get no shared object.
            throw new ArgumentException(MessageFormatUtil.Format("Config was not found for {0}", unicodeScript));
        }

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
