/*
 * Holds one mapping as three integers, u, winPua and macPua, set by the constructor and readable
 * within the assembly.
 */
namespace iText.Typography.Ordering.Thai {
    public class ThaiPuaMapping {
        internal int u;
        internal int winPua;
        internal int macPua;

        public ThaiPuaMapping(int u, int winPua, int macPua) {
            this.u = u;
            this.winPua = winPua;
            this.macPua = macPua;
        }
    }
}
