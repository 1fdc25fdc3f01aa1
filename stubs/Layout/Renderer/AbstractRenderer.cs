// Stand-in for the host layout library: a renderer keeping its properties by key.
using System;
using System.Collections.Generic;
using iText.Commons.Internal.Runtime;
using iText.Kernel.Font;

namespace iText.Layout.Renderer {
    public class AbstractRenderer {
        private readonly IDictionary<int, Object> properties = new Dictionary<int, Object>();

        public void SetProperty(int property, Object value) {
            properties[property] = value;
        }

        public PdfFont GetPropertyAsFont(int property) {
            return (PdfFont) properties.Get(property);
        }
    }
}
