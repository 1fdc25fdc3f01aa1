// Stand-in for the host layout library: a product usage event, keeping what it was built with.
using System;
using iText.Commons.Actions.Confirmations;
using iText.Commons.Actions.Contexts;
using iText.Commons.Actions.Data;
using iText.Commons.Actions.Sequence;

namespace iText.Commons.Actions {
    public abstract class AbstractProductProcessITextEvent {
        private readonly SequenceId sequenceId;
        private readonly ProductData productData;
        private readonly IMetaInfo metaInfo;
        private readonly EventConfirmationType confirmationType;

        protected AbstractProductProcessITextEvent(SequenceId sequenceId, ProductData productData, IMetaInfo metaInfo,
            EventConfirmationType confirmationType) {
            // The stub accepts a null productData, so only GetProductName fails; iText's own event
            // throws an IllegalStateException in its constructor when ProductData is null.
            this.sequenceId = sequenceId;
            this.productData = productData;
            this.metaInfo = metaInfo;
            this.confirmationType = confirmationType;
        }

        public SequenceId GetSequenceId() {
            return sequenceId;
        }

        public ProductData GetProductData() {
            return productData;
        }

        public String GetProductName() {
            return productData.GetProductName();
        }

        public IMetaInfo GetMetaInfo() {
            return metaInfo;
        }

        public EventConfirmationType GetConfirmationType() {
            return confirmationType;
        }

        public abstract String GetEventType();
    }
}
