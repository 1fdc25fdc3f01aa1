// Stand-in for the host layout library: marker for caller-supplied meta information.
namespace iText.Commons.Actions.Contexts {
    public interface IMetaInfo {
    }
}
