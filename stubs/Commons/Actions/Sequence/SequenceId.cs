// Stand-in for the host layout library: identifies one processing sequence (compared by reference).
namespace iText.Commons.Actions.Sequence {
    public class SequenceId {
    }
}
