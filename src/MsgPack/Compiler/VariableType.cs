/*
 * Two kinds of variable slot: a local or a method argument.
 */
namespace MsgPack.Compiler {
	public enum VariableType {
		Local = 0,
		Arg = 1,
	}
}
