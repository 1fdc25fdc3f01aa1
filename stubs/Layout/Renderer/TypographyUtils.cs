// Stand-in for the host layout library: where the host finds the registered typography applier.
using iText.Layout.Renderer.Typography;

namespace iText.Layout.Renderer {
    public static class TypographyUtils {
        public static AbstractTypographyApplier typographyApplierInstance;

        public static void SetTypographyApplierInstance(AbstractTypographyApplier instance) {
            typographyApplierInstance = instance;
        }
    }
}
