/*
 * Writes debug log lines to System.Diagnostics.Trace, filtered by a numeric level and by optional
 * named categories that can be switched on and off. Each public method forwards to a private
 * method marked [Conditional("DEBUG")]. When this class is compiled without DEBUG, those calls are
 * omitted, so logging, asserts and category changes do nothing. The category table stays null
 * until SetCategories builds it; until then every category prints, and the enable/disable calls
 * only log a notice. WriteLine applies the category filter first, then WriteLineInternal adds the
 * optional padded category prefix and applies the level filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace EvriVia.PureHelpers
{
    public class LOGGING : ILogging, ILoggingControl
	{
		// special category for "no category switch available"
		readonly string BUILTINCATEGORY = "RAW";

		/// <summary>
		/// Maps each lowercased category name to its enabled flag; null means no category filtering
		/// at all.
		/// </summary>
		private Dictionary< string, bool > categories;
		/// <summary>
		/// A message prints only when its level is at or below this value.
		/// </summary>
		private int loggingLevel = 2;
		/// <summary>
		/// Width that the category prefix is cut or padded to.
		/// </summary>
		private int numPadding = 8;
		/// <summary>
		/// When false, lines are written without any category prefix.
		/// </summary>
		private bool bCategoryLogging = false;
		
		//
		// ITERMINAL Members
		//

		// These representt convienient functions in the python implementation used to prettify log output to increase readability.
		// They have only theoretical value in the C++ world as we cannot go back in time like python can and rewrite the line above,
		// before printing it, in case certain conditions then arise.  There is  not much, if anything, to implement here.  
		
		public void Indent()
		{
			IndentDebug();
		}

		/// <summary>
		/// The DEBUG-only bodies of Indent and Unindent are empty, so both calls have no visible
		/// effect.
		/// </summary>
		[Conditional("DEBUG")]
		private static void IndentDebug()
		{
		}		
		
		public void Unindent()
		{
			UnindentDebug();
		}

		[Conditional("DEBUG")]
		private static void UnindentDebug()
		{
		}

		//
		// ILogging Members
		//
		public void WriteLine(string szCat, int iLogLevel, string szString)
		{
			WriteLineDebug(szCat, iLogLevel, szString);
		}

		[Conditional("DEBUG")]
		private void WriteLineDebug(string szCat, int iLogLevel, string szString)
		{
			var bShouldPrint = false;
			// Level 0 skips the category table, so errors and asserts always reach the level
			// check.
			if (iLogLevel == 0)
				bShouldPrint = true;

			// if there are no categories, allow everything
			else if (this.categories == null)
				bShouldPrint = true;

			else
			{
				var szLower = szCat.ToLower();
				// The lookup uses the lowercased name, matching how SetCategories stores its keys;
				// a hit sets bShouldPrint to that category's enabled flag.
				if (!categories.TryGetValue(szLower, out bShouldPrint))  
				{
					// An unknown category writes a notice under RAW and the line is then printed
					// anyway, so a misspelled category name still produces output.
					WriteLineInternal( BUILTINCATEGORY, iLogLevel, IntegrityGuard.ad(123254887) + szCat + IntegrityGuard.ad(123254970) );
					bShouldPrint = true;
				}
			}

			if (bShouldPrint)
			{
				// Level filtering happens only inside WriteLineInternal, after the category check
				// has passed.
				WriteLineInternal( szCat, iLogLevel, szString);
			}
		}

		public void WriteLine(int iLogLevel, string szString)
		{
			WriteLineDebug(iLogLevel, szString);
		}

		[Conditional("DEBUG")]
		private void WriteLineDebug(int iLogLevel, string szString)
		{
			// Lines without a category use RAW. SetCategories always registers RAW as enabled,
			// though DisableAllCategories switches it off too.
			WriteLine(BUILTINCATEGORY, iLogLevel, szString);
		}

		public void WriteLineInternal(string szOptionalCategory, int iLogLevel, string szString)
		{
			// Although public, this skips the category table; only the level test applies.
			WriteLineInternalDebug(szOptionalCategory, iLogLevel, szString);
		}

		[Conditional("DEBUG")]
		private void WriteLineInternalDebug(string szOptionalCategory, int iLogLevel, string szString)
		{
			var szPadding = string.Empty;
			if (bCategoryLogging)
			{
				szPadding = szOptionalCategory;

				// With numPadding 8, "NETWORKING" is cut to "NETWORKI" and "RAW" is padded with
				// five spaces. This keeps messages aligned before the separator suffix is
				// appended.
				if (szPadding.Length > numPadding)

					szPadding = szPadding.Substring(0, numPadding);
				else
					szPadding = szPadding.PadRight(numPadding, ' ');

				szPadding += IntegrityGuard.ad(123255030);
			}

			// With the default level of 2, levels 0 to 2 print and level 3 or higher is dropped.
			if (iLogLevel <= loggingLevel)
			{
				if (iLogLevel <= 1)
				{
					Indent();
				}

				Trace.WriteLine(szPadding + szString);

				if (iLogLevel <= 1) 
				{
					Unindent();
				}
			}
		}

		public void WriteError(string szString)
		{
			WriteErrorDebug(szString);
		}

		[Conditional("DEBUG")]
		private void WriteErrorDebug(string szString)
		{
			WriteLine(0, szString);
			// Debugger.Break stops in an attached debugger after the message has been written.
			Debugger.Break();
        }

		public void Assert(bool bCondition, string szString)
		{
			AssertDebug(bCondition, szString);
		}

        [Conditional("DEBUG")]
		private void AssertDebug(bool bCondition, string szString)
		{
			if (!bCondition)
			{
				WriteLine( 0, szString );
                Debugger.Break();
			}
		}

		public void Assert(bool bCondition)
		{
			AssertDebug(bCondition);
		}

        [Conditional("DEBUG")]
		private void AssertDebug(bool bCondition)
		{
			if (!bCondition)
			{
				WriteLine( 0, IntegrityGuard.ad(123255023) );
                Debugger.Break();
            }
		}

		public void LogGenericException(System.Exception e)
		{
			LogGenericExceptionDebug(e);
		}

        [Conditional("DEBUG")]
		private void LogGenericExceptionDebug(System.Exception e)
		{
			// Every line is written at level 2, so setting LogLevel below 2 hides exception
			// reports. Only the first InnerException is shown.
			WriteLine( 2, IntegrityGuard.ad(123254999) );
			WriteLine( 2, IntegrityGuard.ad(123255085) );
			WriteLine( 2, IntegrityGuard.ad(123254999) );
			WriteLine( 2, IntegrityGuard.ad(123255163) );
			WriteLine( 2, e.Message );
			if (e.InnerException != null)
			{
				WriteLine( 2, IntegrityGuard.ad(123254999) );
				WriteLine( 2, IntegrityGuard.ad(123255146) );
				WriteLine( 2, e.InnerException.Message );
			}
			WriteLine( 2, IntegrityGuard.ad(123254999) );
			WriteLine( 2, IntegrityGuard.ad(123255133) );
			WriteLine( 2, e.StackTrace );
			WriteLine( 2, IntegrityGuard.ad(123255118) );
		}

		public void EnableCategoryLogging()
		{
			EnableCategoryLoggingDebug();
		}

        [Conditional("DEBUG")]
		private void EnableCategoryLoggingDebug()
		{
			this.bCategoryLogging = true;
		}

		public void DisableCategoryLogging()
		{
			DisableCategoryLoggingDebug();
		}

        [Conditional("DEBUG")]
		private void DisableCategoryLoggingDebug()
		{
			bCategoryLogging = false;
		}

		public void SetCategories(string[] p_szCategories)
		{
			SetCategoriesDebug(p_szCategories);
		}

        [Conditional("DEBUG")]
		private void SetCategoriesDebug(string[] p_szCategories)
		{
			// This replaces any previous table, so earlier enable/disable settings are lost.
			// Dictionary.Add throws ArgumentException on a duplicate key. So two names that are
			// equal after lowercasing, or any name equal to "raw", make this throw.
			categories = new Dictionary<string, bool>(p_szCategories.Length);

			foreach(var categoryString in p_szCategories)
			{
				categories.Add(categoryString.ToLower(), true);
			}

			// RAW is always added so that uncategorized lines and internal notices pass the
			// filter.
			categories.Add( BUILTINCATEGORY.ToLower(), true );
		}

        void SetEnableOnAllLoggingCategories(bool bShouldBeEnabled)
		{
			// Before SetCategories has been called there is nothing to toggle, so a level-0 notice
			// is written instead.
			if (categories==null)
			{
				WriteLine( 0, IntegrityGuard.ad(123255205) );
				return;
			}

			// The keys are copied first, so the loop writes to the dictionary without enumerating
			// it at the same time.
			var t_keys = categories.Keys.ToArray();
			foreach (var szItem in t_keys)
			{
				categories[ szItem ] = bShouldBeEnabled;
			}
		}

		public void EnableAllCategories()
		{
			EnableAllCategoriesDebug();
		}

        [Conditional("DEBUG")]
		private void EnableAllCategoriesDebug()
		{
            SetEnableOnAllLoggingCategories(true);
		}

		public void DisableAllCategories()
		{
			DisableAllCategoriesDebug();
		}

        [Conditional("DEBUG")]
		private void DisableAllCategoriesDebug()
		{
            SetEnableOnAllLoggingCategories(false);
		}


        private void SetEnableOnOneLoggingCategory(string szCategory, bool bShouldBeEnabled)
		{
			if (categories==null)
			{
				WriteLine( 0, IntegrityGuard.ad(123255260) + szCategory + IntegrityGuard.ad(123255450) + bShouldBeEnabled + IntegrityGuard.ad(123256382) );
				return;
			}

			var szLower = szCategory.ToLower();
			// Unknown names are not added, so only categories registered through SetCategories can
			// be toggled.
			if (!categories.ContainsKey(szLower))
			{
				WriteLine( 0, IntegrityGuard.ad(123255260) + szCategory + IntegrityGuard.ad(123255450) + bShouldBeEnabled + IntegrityGuard.ad(123256334) + szCategory + IntegrityGuard.ad(123256416) );
				return;
			}
			categories[szLower] = bShouldBeEnabled;
		}

		public void EnableCategory(string sz)
		{
			EnableCategoryDebug(sz);
		}

        [Conditional("DEBUG")]
		private void EnableCategoryDebug(string sz)
		{
			SetEnableOnOneLoggingCategory(sz, true);
		}

		public void DisableCategory(string sz)
		{
			DisableCategoryDebug(sz);
		}

        [Conditional("DEBUG")]
		private void DisableCategoryDebug(string sz)
		{
			SetEnableOnOneLoggingCategory(sz, false);
		}

        //
        // Implement extra properties here
        //
        public int DefaultLogLevel
		{
			// A fixed value equal to the initial loggingLevel; it does not follow later changes to
			// LogLevel.
			get { return 2; }
		}
		public int LogLevel 
		{
			get { return this.loggingLevel; }
			// There is no range check here; a negative value suppresses even level-0 lines.
			set { this.loggingLevel = value; }
		}
		public int DefaultCategorySpaces
		{
			// Equals the initial numPadding, not the current CategoryLength.
			get { return 8; }
		}
		public int CategoryLength
		{
			get { return this.numPadding; }
			// A negative width makes Substring or PadRight throw ArgumentOutOfRangeException once
			// category logging is enabled.
			set { this.numPadding = value; }
		}
	}
}
