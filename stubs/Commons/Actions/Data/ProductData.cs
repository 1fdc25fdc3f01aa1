// Stand-in for the host layout library: describes a product; only its name is read.
using System;

namespace iText.Commons.Actions.Data {
    public class ProductData {
        private readonly String productName;

        public ProductData(String publicProductName, String productName, String version, int sinceCopyrightYear,
            int toCopyrightYear) {
            this.productName = productName;
        }

        public String GetProductName() {
            return productName;
        }
    }
}
