/*
 * Wrench text delegates and interfaces: gender choice, group resolution, language, log and
 * variable events, variable lookup, and elements that receive characters, words, variable names
 * and arguments.
 */
namespace Wrench
{
	public enum Gender
	{
		Boy,
		Girl,
		Either,
	}

	public delegate string GroupResolve(string[] pieces, string fullText);

	public delegate void LanguageChange(string code);

	public interface MLTextElement
	{
		void DoneWord(bool lastOne);
		void AddCharacter(char character);
	}

	public interface MLVariableElement
	{
		string GetArgument(int id);
		void LoadNow(bool innerElement);
		void SetVariableName(string name);
		void SetArguments(string[] arguments);
	}

	public delegate void OnLogEvent(string text);

	public delegate void OnVariableChange(string code);

	public delegate string OnVariableFind(string code);

	public delegate void TextModifierChange();
}
