using System;
using iText.Commons.Actions.Data;

namespace iText.Typography.Actions.Data {
    /// <summary>Contains data about pdfCalligraph product.</summary>
    public sealed class PdfCalligraphProductData {
        /// <summary>The name of this product.</summary>
        public const String PDF_CALLIGRAPH_PRODUCT_NAME = "pdfCalligraph";

        private const String PDF_CALLIGRAPH_VERSION = "5.1.1";
        private const int PDF_CALLIGRAPH_COPYRIGHT_SINCE = 2000;
        private const int PDF_CALLIGRAPH_COPYRIGHT_TO = 2026;

        /// <summary>
        /// No instances are created; the class only exposes the shared ProductData.
        /// </summary>
        private PdfCalligraphProductData() {
        }

        /// <summary>Gets a singleton instance of PdfCalligraphProductData.</summary>
        /// <returns>singleton instance of the PdfCalligraphProductData.</returns>
        public static ProductData GetInstance() {
            return PDF_CALLIGRAPH_PRODUCT_DATA;
        }

        /// <summary>
        /// Static field initializers run before GetInstance can be called, so declaring this after
        /// the method is harmless. The product name fills both of the first two arguments.
        /// </summary>
        private static readonly ProductData PDF_CALLIGRAPH_PRODUCT_DATA = new ProductData(PDF_CALLIGRAPH_PRODUCT_NAME
            , PDF_CALLIGRAPH_PRODUCT_NAME, PDF_CALLIGRAPH_VERSION, PDF_CALLIGRAPH_COPYRIGHT_SINCE, PDF_CALLIGRAPH_COPYRIGHT_TO
            );
    }
}
