using System;
using iText.Commons.Actions;
using iText.Typography.Actions.Data;

namespace iText.Typography.Actions.Events {
    /// <summary>Class is used to register events specific to pdfCalligraph product.</summary>
    public sealed class PdfCalligraphProductEvent : AbstractProductProcessITextEvent {
        /// <summary>The event type for event that is fired on processing of type shaping.</summary>
        public const String SHAPE_SCRIPTS = "shape-scripts";

        /// <summary>
        /// Always SHAPE_SCRIPTS, because the constructor is private and the only factory passes
        /// that value.
        /// </summary>
        private readonly String eventType;

        /// <summary>
        /// Every event carries the shared product data and the ON_CLOSE confirmation type; only the
        /// sequence id and meta info vary per call.
        /// </summary>
        private PdfCalligraphProductEvent(Commons.Actions.Sequence.SequenceId sequenceId, Commons.Actions.Contexts.IMetaInfo metaInfo, String eventType
            ) : base(sequenceId, PdfCalligraphProductData.GetInstance(), metaInfo, Commons.Actions.Confirmations.EventConfirmationType.ON_CLOSE) {
            this.eventType = eventType;
        }

        /// <summary>Creates event that indicates a document that has been shaped.</summary>
        /// <param name="sequenceId">the sequence id</param>
        /// <param name="metaInfo">the meta info</param>
        /// <returns>new PdfCalligraphProductEvent specific for shaping processing type</returns>
        public static PdfCalligraphProductEvent CreateShapeScriptsEvent(Commons.Actions.Sequence.SequenceId sequenceId, Commons.Actions.Contexts.IMetaInfo metaInfo
            ) {
            return new PdfCalligraphProductEvent(sequenceId, metaInfo, SHAPE_SCRIPTS);
        }

        /// <summary>Gets event type.</summary>
        /// <returns>the event type</returns>
        public override String GetEventType() {
            return eventType;
        }
    }
}
