// Stand-in for the host layout library: when an event is confirmed.
namespace iText.Commons.Actions.Confirmations {
    public enum EventConfirmationType {
        ON_CLOSE
    }
}
