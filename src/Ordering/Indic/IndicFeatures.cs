/*
 * Numbers the Indic shaping features from 0 to 22 and turns a number into a single-bit mask.
 */
namespace iText.Typography.Ordering.Indic
{
    public sealed class IndicFeatures
    {
        // Constructors
        public IndicFeatures()
        {
        }

        // Fields
        public const int _NUKT = 0;

        public const int _AKHN = 1;

        public const int RPHF = 2;

        public const int _RKRF = 3;

        public const int PREF = 4;

        public const int BLWF = 5;

        public const int ABVF = 6;

        public const int HALF = 7;

        public const int PSTF = 8;

        public const int _VATU = 9;

        public const int _CJCT = 10;

        public const int CFAR = 11;

        public const int INIT = 12;

        public const int _PRES = 13;

        public const int _ABVS = 14;

        public const int _BLWS = 15;

        public const int _PSTS = 16;

        public const int _HALN = 17;

        public const int _CLIG = 18;

        public const int _CALT = 19;

        public const int _DIST = 20;

        public const int _ABVM = 21;

        public const int _BLWM = 22;

        /// <summary>
        /// This equals the count of indices 0 to 22 above. INDIC_BASIC_FEATURES, 12, equals the
        /// count of indices 0 to 11, _NUKT through CFAR.
        /// </summary>
        public const int INDIC_NUM_FEATURES = 23;

        public const int INDIC_BASIC_FEATURES = 12;

        // Methods
        public static int GetMask(int indicFeature)
        {
            // Shifts 1 left by the index, so PREF (4) gives 16. The largest index, 22, gives
            // 0x400000, so every mask fits in an int.
            return 1 << indicFeature;
        }
    }
}
