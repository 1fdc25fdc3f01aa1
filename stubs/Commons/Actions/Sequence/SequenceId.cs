// Stand-in for the host layout library: identifies one processing sequence (compared by reference).
using System.Threading;

namespace iText.Commons.Actions.Sequence {
    public class SequenceId {
        private static long lastId;
        private readonly long id = Interlocked.Increment(ref lastId);

        public long GetId() {
            return id;
        }
    }
}
