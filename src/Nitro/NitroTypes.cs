/*
 * Small Nitro types: an add result, a file-path event, handler kinds, settable IL output, and
 * variable scope.
 */
namespace Nitro
{
	public enum AddResult
	{
		Ok,
		Stop,
	}

	public delegate void AotFileEvent(string path);

	public enum Handler
	{
		Stop,
		Brackets,
		String,
		Type,
		Operator,
		Number,
		Variable,
		Property,
	}

	internal interface ISettable
	{
		void OutputSet(NitroIL into);
		void OutputTarget(NitroIL into);
	}

	public enum VariableType
	{
		Local,
		Global,
		Field,
		Parameter,
		Any,
	}
}
