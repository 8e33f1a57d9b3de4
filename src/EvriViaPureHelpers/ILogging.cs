/*
 * Declares the logging contract: ILogging writes leveled lines, optionally tagged with a category,
 * handles indentation, errors, assertions and exceptions, while ILoggingControl sets the level
 * threshold and switches category output and category-name padding on or off.
 */
using System;

namespace EvriVia.PureHelpers
{
	public enum FailAction
	{
		Default,
		Assert,
		Throw,
	}

	public interface ILogging
	{
		void WriteLine(int iLogLevel, string szString);
		void WriteLine(string szCat, int iLogLevel, string szString);
		void Indent();
		void Unindent();
		void WriteError(string szString);

		void Assert(bool bCondition);
		void Assert(bool bCondition, string szString);

		void LogGenericException(Exception e);
	}

	public interface ILoggingControl
	{

		int LogLevel { get; set; }
		int DefaultLogLevel { get; }

		void DisableAllCategories();
		void DisableCategory(string sz);
		void DisableCategoryLogging();
		void EnableAllCategories();
		void EnableCategory(string sz);
		void EnableCategoryLogging();
		void SetCategories(string[] p_szCategories);
		int DefaultCategorySpaces { get; }
		int CategoryLength { get; set; }
	}

}
