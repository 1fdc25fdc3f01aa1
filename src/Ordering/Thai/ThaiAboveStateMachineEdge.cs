/*
 * An immutable pair of an action code and a next state, both fixed by the constructor and only
 * read through the two virtual getters.
 */
namespace iText.Typography.Ordering.Thai {
    public class ThaiAboveStateMachineEdge {
        private int action;
        private int nextState;

        public ThaiAboveStateMachineEdge(int action, int nextState) {
            this.action = action;
            this.nextState = nextState;
        }

        public virtual int GetAction() {
            return action;
        }

        public virtual int GetNextState() {
            return nextState;
        }
    }
}
